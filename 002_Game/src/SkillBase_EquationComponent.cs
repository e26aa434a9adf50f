/*
 * Shared base for skill effects that depend on a combat equation, plus a helper that lists the
 * equation IDs a skill template refers to. The base calls the subclass's InitCombatEquation on
 * start. It calls it again whenever the game database raises CombatEquationsChanged, subscribing
 * on create and unsubscribing on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates;

namespace Game
{
    internal abstract class SkillBaseEquationComponent : SkillEffectComponent
    {
        protected Dictionary<string, string> EquationID_Values
        {
            get
            {
                // Builds a new choice list on every read, with "(None)" mapped to an empty ID
                // first; a database ID that repeats an existing key makes Add throw.
                var dictionary = new Dictionary<string, string> { { "(None)", "" } };
                foreach (var ID in gameDatabase.CombatEquationIDs)
                {
                    dictionary.Add(ID, ID);
                }

                return dictionary;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            gameDatabase.CombatEquationsChanged += OnCombatEquationsChanged;
        }

        public override void OnStart()
        {
            base.OnStart();

            InitCombatEquation();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Without this unsubscribe, the database would keep calling InitCombatEquation on a
            // destroyed component.
            gameDatabase.CombatEquationsChanged -= OnCombatEquationsChanged;
        }

        private void OnCombatEquationsChanged(object sender, System.EventArgs e)
        {
            InitCombatEquation();
        }

        protected abstract void InitCombatEquation();
    }
    
    internal static class SkillBaseEquationComponentUtil
    {
        public static List<string> ExtractEquationIDs(TObject skillTemplate)
        {
            // Results come in a fixed order: damage IDs, then heal IDs, then shield IDs.
            return ExtractEquationIDsFor<SkillDamageComponent>(skillTemplate, "DamageEquationID")
                .Concat(ExtractEquationIDsFor<SkillHealComponent>(skillTemplate, "HealEquationID"))
                .Concat(ExtractEquationIDsFor<SkillShieldComponent>(skillTemplate, "HealthShieldEquationID"))
                .ToList();
        }

        private static IEnumerable<string> ExtractEquationIDsFor<T>(TObject skillTemplate, TName mainEquationName) where T : SkillEffectComponent
        {
            var typeName = typeof(T).Name;

            foreach (var extendedNode in skillTemplate.ExtendedNodes((TNameType)0x7f).Where(x => x.ExtendedType == typeName))
            {
                var equationIDNode = extendedNode.FirstOrDefault(x => x.Name == mainEquationName);
                // Matching nodes that lack the named field add nothing.
                if (equationIDNode != null) yield return equationIDNode.GetValue<string>();
            }
        }
    }
}
