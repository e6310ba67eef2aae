/*
 * Base visualiser holding a settable Key; GetGostBigKey defaults to GetGostKey, which defaults to
 * Key, so overriding GetGostKey changes both.
 */
namespace Core.Visualizer
{
    public abstract class BaseVisualiser
    {
        private string key;
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public virtual string GetGostKey()
        {
            return Key;
        }
        public virtual string GetGostBigKey()
        {
            return GetGostKey();
        }
    }
}
