// Namespaces the files import but take nothing from.
namespace GameCore { }
namespace SNS { }
namespace Puzzle { }
namespace SafeCollection { }
namespace PriveLio.GameUI { }
namespace PriveLio.Extension { }
namespace PriveLio.ThirdParty.AdForce { }
namespace Animations { }
namespace HighlightingSystem { }
namespace UGUIPopupCommons { }
