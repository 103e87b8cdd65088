// The game's own namespaces that the scripts import and take nothing from.
namespace PleaseUseNameSpace { }
namespace TooltipThing { }
namespace Utils { }
namespace Dt.PlateGame.Levels.Themed.RainbowParade { }
namespace Match3.Core.Collision { }
namespace Match3.Utilities.Logging { }
namespace Match3.Core.Configuration { }
namespace Match3.Core.RuntimeDataInfo { }
namespace Match3.Core.State.StateArg { }
namespace Match3.Game.UI { }
namespace Match3.GridManipulator { }
namespace Match3.Foundation.Unity.Base { }
namespace Match3.Foundation.Unity.Audio { }
namespace Match3.Foundation.Base.DependentExecution { }
namespace Match3.Foundation.Base.Utility { }
