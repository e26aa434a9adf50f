namespace UserInterface.Menus.Arena.Controls
{
    using System;

    /**Enum describing the types of opponents that can be matched.*/
    public enum OpponentTypes
    {
        /// <summary>
        /// Kinds of opponent the arena can match against.
        /// </summary>
        Attack,
        Defense,
        Rival,
        Ranking
    }

}
