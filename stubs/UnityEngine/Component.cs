// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): the owner object,
// its transform, the GetComponent* family, enabled and isActiveAndEnabled.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public override string name
        {
            get { return _gameObject == null ? base.name : _gameObject.name; }
            set
            {
                if (_gameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    _gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            if (this is Transform)
            {
                return;
            }
            if (_gameObject == null)
            {
                _isDestroyed = true;
                return;
            }
            _gameObject.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.IsLive)
                {
                    mb.OnEnabledChanged(value);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.IsLive;
    }
}
