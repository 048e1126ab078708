/*
 * Holds one optional reference value. IsSet is true only when the value is non-null, so storing
 * null looks the same as calling Clear.
 */
namespace Skeleton.Mobile.Framework.Data.Manager {
    public class Cache<T> where T : class {
        private T data;

        public T Data {
            get {
                return data;
            }
            set {
                data = value;
            }
        }

        public bool IsSet {
            get {
                return data != null;
            }
        }
        
        public void Clear() {
            data = null;
        }
    }
}
