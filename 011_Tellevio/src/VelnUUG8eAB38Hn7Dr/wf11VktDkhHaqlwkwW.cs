using System.ComponentModel;

namespace VelnUUG8eAB38Hn7Dr
{
    internal partial class wf11VktDkhHaqlwkwW : LicenseProvider
    {
    }
}
