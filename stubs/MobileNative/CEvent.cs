// Stand-in for the UnionAssets FLE event library that the Stan's Assets plug-ins share: its event
// object, which the game only names as a handler's parameter type.
namespace UnionAssets.FLE
{
    public class CEvent
    {
        public CEvent(string name, object data = null)
        {
            this.name = name;
            this.data = data;
        }

        public string name { get; private set; }
        public object data { get; private set; }
    }
}
