using System.Windows.Forms;
using System.Security.Permissions;

using nsoftware.core;

namespace nsoftware.SynoVel {
}
