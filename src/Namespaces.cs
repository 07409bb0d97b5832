// Namespaces the scripts import but take nothing from (every name they use is global).

// Old name of the network layer (LoadingManager, MultiGameSettlementPanelManager, UIManage).
namespace NetWork { }

// Case variant of NetWork (UIManage).
namespace Network { }

// Lobby ("plaza") protocol definitions (CmdPlatform).
namespace TPlaza { }

// Chat and prop enums of a shared entity library (ChatItemManager, GameBuglePropertyItem/Manager).
namespace GamePlatform.Entities.Enums { }
