/*
 * Holds one lazily built instance per derived type T; OnCreate runs on each new instance, and
 * OnRemove runs on any instance being replaced.
 */
namespace TorvoNia
{
    public class Singleton<T> where T : Singleton<T>,new()
    {
        private static T instance = null;

        public Singleton()
	    {
	    }
        
        protected virtual void OnCreate() { }
        protected virtual void OnRemove() { }
        
        protected static T GetInstance(bool create)
        {
	        // Passing create as true forces a replacement: the old instance gets OnRemove before a
	        // new one is built.
	        if (instance == null || create)
	        {
		        if (instance != null)
		        {
			        instance.OnRemove();
			        instance = null;
		        }
		        instance = new T();
		        instance.OnCreate();
	        }
	        return instance;
        }

        public static T GetInstance()
        {
            return GetInstance(false);
        }
    }
}
