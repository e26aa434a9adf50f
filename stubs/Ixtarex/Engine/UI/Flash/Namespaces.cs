// Stand-in for namespaces of the engine's Flash UI runtime that the UI's files name in a using
// directive without using any of their types here (a type added later joins it).
namespace Ixtarex.Engine.UI.Flash.Utils { }
namespace Ixtarex.Engine.UI.Flash.Errors { }
namespace Ixtarex.Engine.UI.Events { }
