/*
 * Two static fields hold process-wide applet states shared by all code.
 */
using AppViewCommon;

namespace AppView
{
    public static class appletsState
    {
        public static states rightsizerState;
        public static states wastefinderState;
    }
}
