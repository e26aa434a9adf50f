/*
 * Colors a character's floor marker by the character's standing toward the player, and shows or
 * hides the marker's object. OnStart finds the parent's CharacterComponent, caches this object's
 * meshes and works out the role. Later changes to the character's IsPlayer or Faction work the
 * role out again. Setting the role applies the matching color and visibility. OnStop removes the
 * event subscription.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Game
{
    [Component("Character/Champion Marker")]
    class ChampionMarkerComponent : Component, IFastAccess
    {
        /// <summary>
        /// Last computed role. The setter compares against it, so colors and visibility are applied
        /// only when the role actually changes.
        /// </summary>
        private CharacterRole characterRole;
        private CharacterComponent character;
        /// <summary>
        /// Filled in OnStart before the first role is set, because the role setter colors these
        /// meshes.
        /// </summary>
        private List<MeshComponent> meshes;

        [Browsable(false)]
        [TemplateIgnore(true)]
        public CharacterRole CharacterRole
        {
            get { return characterRole; }
            private set
            {
                // Recomputing to the same role, for example after an unrelated faction update,
                // leaves the meshes and the enabled state untouched.
                if (characterRole != value)
                {
                    characterRole = value;

                    switch (characterRole)
                    {
                        case CharacterRole.Player:
                            SetColor(PlayerColor);
                            // Visibility comes from static flags shared by every marker. A flag
                            // changed later takes effect only when this marker's role next
                            // changes.
                            GameObject.Enabled = PlayerFloorMarkerVisible;
                            break;

                        case CharacterRole.Ally:
                            SetColor(AllyColor);
                            GameObject.Enabled = AllyFloorMarkerVisible;
                            break;

                        case CharacterRole.Enemy:
                            SetColor(EnemyColor);
                            GameObject.Enabled = EnemyFloorMarkerVisible;
                            break;
                    }
                }
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // Assumes the parent object carries a CharacterComponent. The handler added here is
            // removed in OnStop.
            character = GameObject.Parent.GetComponent<CharacterComponent>();
            character.PropertyChanged += OnCharacterPropertyChanged;

            meshes = GameObject.AllComponents.OfType<MeshComponent>().ToList();

            SetColor();
        }

        private void SetColor()
        {
            // A null faction counts as enemy even for the player: with IsPlayer true and Faction
            // null, the role becomes Enemy.
            if (character.Faction != null && character.Faction.IsSameFactionAsPlayer())
            {
                CharacterRole = character.IsPlayer ? CharacterRole.Player : CharacterRole.Ally;
            }
            else
            {
                CharacterRole = CharacterRole.Enemy;
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            character.PropertyChanged -= OnCharacterPropertyChanged;
        }

        private void SetColor(Color color)
        {
            // Sets the "MarkerColor" material parameter on every cached mesh.
            meshes.ForEach(m => m.Materials.SetParameter("MarkerColor", color));
        }

        private void OnCharacterPropertyChanged(Component sender, string propertyName)
        {
            // Changes to any other property are ignored.
            if (propertyName == nameof(CharacterComponent.IsPlayer) || propertyName == nameof(CharacterComponent.Faction))
            {
                SetColor();
            }
        }

        [Debug("Visual")]
        public static bool PlayerFloorMarkerVisible { get; set; } = false;

        [Debug("Visual")]
        public static bool AllyFloorMarkerVisible { get; set; } = false;

        [Debug("Visual")]
        public static bool EnemyFloorMarkerVisible { get; set; } = false;

        /// <summary>
        /// Per-instance colors, read only when the role changes.
        /// </summary>
        public Color PlayerColor { get; set; } = Color.Green;
        public Color AllyColor { get; set; } = Color.Blue;
        public Color EnemyColor { get; set; } = Color.Red;
    }
}
