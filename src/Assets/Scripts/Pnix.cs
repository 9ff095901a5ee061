// The studio's shared library namespaces, imported by the item scripts; nothing from them is used.
namespace Pnix.GameUtil { }
namespace Pnix.Network { }
namespace Pnix.Client { }
namespace Pnix.UI { }
namespace Pnix.Util { }
namespace Pnix.Net.MessagePack.Rpc { }
namespace Pnix.Client.GameEntity { }
