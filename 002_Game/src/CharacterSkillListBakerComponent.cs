using System;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Assert = System.Diagnostics.Debug;

using TName = Ixtarex.Templates.TName;
using TNode = Ixtarex.Templates.TNode;

namespace Game
{
    // @remarks This is intended to be attached on a component that backs up a single asset component.
    [ComponentAttribute( "Util/CharacterSkillListBaker" )]
    [EditorOnlyAttribute]
    internal class CharacterSkillListBakerComponent : Component, IBakeable, IFastAccess
    {
        private GameDatabase gameDatabase;

        // Makes no sense, not sure what that interface is even doing. Some interface to tell the asset system that this object can be baked.
        public bool UseBaseFileName
        {
            get
            {
                // This always returns false, and the setter discards any value.
                return false;
            }

            set
            {
            }
        }

        // Makes no sense, not sure what that interface is even doing. Some interface to tell the asset system that this object requires rebaking.
        public bool IsDirty
        {
            get
            {
                // This always reports dirty, so the asset is rebaked every time.
                return true;
            }
        }

        /**
          * Called when this component is being created.
          */
        protected override void OnCreate()
        {
            // The database reference is taken here, so CreateCharacterSkillList needs OnCreate to
            // have run first.
            base.OnCreate();

            // Get a reference to the asset database.
            gameDatabase = World.GetGameDatabase();
        }

        /**
          * Bakes the skills by character JSON that is needed by the client to know when skills are available.
          */
        [Verb]
        public void Bake()
        {
            BakedData bakedData = BakedData.Create( "Baked/Skills/CharacterSkillList.json" );
            bakedData.Hash = 1;
            bakedData.Version = 1;

            // Baked data content
            BakedData.CommittableJObject root = bakedData.WriteJson();
            // The nested dictionaries serialize as family, then hero key or "Family", then HUD
            // position name, then skill set name, then skill ID.
            root[ "CharacterSkills" ] = JToken.FromObject( CreateCharacterSkillList() );

            // Commit to disk
            root.Commit();
        }

        public Dictionary< string, Dictionary< string, Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > > > CreateCharacterSkillList()
        {
            TName skillId = "SkillID";

            // Only get the hotkeys up to 6, as we don't allow the Map_Followers skills to be used by the client.
            SkillComponent.SkillHudPositionId[] relevantHudPositions = Enum.GetValues( typeof(SkillComponent.SkillHudPositionId) ).OfType<SkillComponent.SkillHudPositionId>().Where( x => x < SkillComponent.SkillHudPositionId.Map_Follower_1 ).ToArray();
            TName[] relevantHudPositionsStr = relevantHudPositions.Select( x => (TName)string.Format( "/{0}", x.ToString() ) ).ToArray();

            Dictionary< string, Dictionary< string, Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > > > result = new Dictionary< string, Dictionary< string, Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > > >();
            foreach ( var heroGroup in gameDatabase.Heroes.GroupBy( x => x.Family ) )
            {
                Dictionary< string, Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > > heroGroupDictionary = new Dictionary< string, Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > >();
                result.Add( heroGroup.Key, heroGroupDictionary );

                foreach ( var hero in heroGroup )
                {
                    Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > heroDictionary = new Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > >();
                    // The key is the lowercased element plus "_awk" for awakened heroes, e.g.
                    // "fire_awk". Add throws if two heroes of one family share both element and
                    // awakened flag.
                    heroGroupDictionary.Add( string.Format( "{0}{1}", hero.Element.ToString().ToLower(), hero.Awakened ? "_awk" : "" ), heroDictionary );

                    TObject asset = null;

                    // A template that fails to load leaves this hero with an empty dictionary.
                    // That hero then lacks every slot, so the family gets no shared slots at all.
                    try
                    {
                        asset = TObject.FromFile( hero.TemplatePath, null );
                    }
                    catch ( Exception )
                    {
                        // Do nothing. This is not our problem (it's a data problem).
                    }

                    if ( asset != null )
                    {
                        TNode basicSkillSet = asset.ExtendedNodes().FirstOrDefault( x => x.Name == "/Skills" );

                        if ( basicSkillSet != null )
                        {
                            foreach ( TNode node in basicSkillSet.ExtendedNodes() )
                            {
                                // A child named after a HUD position is read directly under the
                                // empty skill set name. Any other child is treated as a named
                                // skill set whose children are the positions.
                                if ( !FillDictionaryWithSkillSet( node, "", heroDictionary ) )
                                {
                                    var skillSetName = node.Name.Name;
                                    foreach ( TNode subnode in node.ExtendedNodes() )
                                    {
                                        // Children without a base template are skipped, since
                                        // FillDictionaryWithSkillSet only reads skills through the
                                        // base.
                                        if ( subnode.Base != null )
                                        {
                                            FillDictionaryWithSkillSet( subnode, skillSetName, heroDictionary );
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > familySkillSet = new Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > >();

                foreach ( var hudPosition in relevantHudPositions )
                {
                    // Only do this if every single hero of the family uses the same skill
                    List< Dictionary< string, string > > skillsForAllHeroFamily = heroGroupDictionary.Values.Where( x => x.ContainsKey( hudPosition ) ).Select( x => x[ hudPosition ] ).ToList();

                    // The counts match only when every hero in the family has this slot. GroupBy
                    // never yields an empty group, so the count is at least one.
                    if ( skillsForAllHeroFamily.Count == heroGroupDictionary.Count )
                    {
                        bool sameDictionaryForEveryHero = true;

                        Dictionary< string, string > previousHeroDictionary = null;
                        foreach ( var heroDictionary in skillsForAllHeroFamily )
                        {
                            // The first hero becomes the reference. Every later hero is compared
                            // against it, so any mismatch rules the slot out for the family.
                            if ( previousHeroDictionary == null )
                            {
                                previousHeroDictionary = heroDictionary;
                            }
                            else
                            {
                                if ( previousHeroDictionary.Count != heroDictionary.Count )
                                {
                                    sameDictionaryForEveryHero = false;
                                    break;
                                }
                                else
                                {
                                    foreach ( var key in previousHeroDictionary.Keys )
                                    {
                                        // String != compares values, so this checks that each
                                        // skill set maps to the same skill ID.
                                        if ( !heroDictionary.ContainsKey( key ) || heroDictionary[ key ] != previousHeroDictionary[ key ] )
                                        {
                                            sameDictionaryForEveryHero = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if ( sameDictionaryForEveryHero )
                        {
                            // We now want to remove each of these hud positions from the heroGroupDictionary, and instead just put them in the "Family" subsection
                            heroGroupDictionary.Values.ForEach( x => x.Remove( hudPosition ) );

                            familySkillSet.Add( hudPosition, skillsForAllHeroFamily[ 0 ] );
                        }
                    }
                }

                // Empty hero entries are pruned only when something moved to the family. A hero
                // with no skills stays as an empty entry when nothing is shared.
                if ( familySkillSet.Any() )
                {
                    // Remove any sections that have no skills.
                    foreach ( var hero in heroGroupDictionary.Keys.ToList() )
                    {
                        if ( heroGroupDictionary[ hero ].Count == 0 )
                        {
                            heroGroupDictionary.Remove( hero );
                        }
                    }

                    // The indexer is used, so an existing "Family" key would be overwritten rather
                    // than throw.
                    heroGroupDictionary[ "Family" ] = familySkillSet;
                }
            }

            return result;
        }

        /**
          * Fills the dictionary with skill set contents from a template node, with a given pre-existing hud position dictionary, returning if any were added or not.
          * @param node The node to check.
          * @param skillSet The skillSet string to put in front of the file name.
          * @param skillsIDsByPosition The dictionary of skill ids that are to be updated.
          */
        private bool FillDictionaryWithSkillSet( TNode node, string skillSet, Dictionary< SkillComponent.SkillHudPositionId, Dictionary< string, string > > skillsIDsByPosition )
        {
            SkillComponent.SkillHudPositionId position;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so a node
            // named "0" maps to a position too.
            if ( Enum.TryParse( node.Name.Name, out position ) )
            {
                TObject nodeBase = node.Base as TObject;
                if ( nodeBase != null )
                {
                    // The auto attack slot keeps its skill under a different node name than every
                    // other slot.
                    string nodeNameToFind = position == SkillComponent.SkillHudPositionId.AutoAttackSkill ? "/AutoAttackSkill" : "/Skill";
                    TNode skillBaseNode = nodeBase.ExtendedNodes().FirstOrDefault( x => x.Name == nodeNameToFind );
                    if ( skillBaseNode != null )
                    {
                        TName skillIDNodeName = "SkillID";
                        TNode skillIDValueNode = skillBaseNode.ExtendedNodes().FirstOrDefault( x => x.Name == skillIDNodeName );
                        if ( skillIDValueNode != null )
                        {
                            string skillID = skillIDValueNode.GetValue< string >();

                            Dictionary< string, string > skillDictionaryByPosition;
                            if ( !skillsIDsByPosition.TryGetValue( position, out skillDictionaryByPosition ) )
                            {
                                skillDictionaryByPosition = new Dictionary< string, string >();

                                skillsIDsByPosition.Add( position, skillDictionaryByPosition );
                            }

                            // Add throws if the same skill set name gives this position twice for
                            // one hero.
                            skillDictionaryByPosition.Add( skillSet, skillID );
                        }
                    }
                }

                // This returns true whenever the name parses as a position, even if no skill ID
                // was found. The caller then does not descend into that node as a named skill set.
                return true;
            }

            return false;
        }
    }
} // namespace Game
