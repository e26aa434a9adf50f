// The game's namespaces that files name in a using directive but that hold no type of their own.
namespace Game.Components.Online { }
namespace Game.Output { }
namespace Game.Utilities { }
namespace Game.Infonew.Templates { }
