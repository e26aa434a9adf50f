/*
 * Display contexts for the freemium bar, from title and player screens to the social hub.
 */
namespace UserInterface.Controls.FreemiumBar
{
    public enum FreemiumDisplayType
    {
        Title = 0,

        Player,

        Champion,

        MobaChampionSelection,

        CoopChampionSelection,

        CollectionBook,

        SocialHub,
    }
}
