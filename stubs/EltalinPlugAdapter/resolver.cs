// Stand-in for the recognition engine vendor's plug-in adapter (EltalinPlugAdapter.resolver).
// DalriDor.Orbocar asks it after each successful orbocar_open whether an engine plug-in is
// installed and, if so, hands it the new connection. No engine plug-in ships with this install,
// so installed() says so and the open goes on without one.
using System;

namespace EltalinPlugAdapter
{
    public class resolver
    {
        public bool installed()
        {
            return false;
        }

        public void invoke(IntPtr connection)
        {
        }
    }
}
