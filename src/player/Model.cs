using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using asset;
using assetloader;
using LitJson;

namespace player
{
    /// <summary>
    /// A 3D model: its prefab "Models/{id}/{id}" with the bind points as child objects, its entry
    /// in Models/ModelData.json, and the clip it plays. load() fetches the prefab, createModel()
    /// puts an instance in the scene, and the ModelObjectBehaviour on that instance plays the clip
    /// events as engine time passes.
    /// </summary>
    public class Model
    {
        private const int IDLE_ANIMATION = 101;
        private static Dictionary<string, ModelData> s_ModelData;

        public int _playerID;

        private readonly string _idModel;
        private readonly string _name;
        private readonly Vector3 _pos;
        private readonly Action<Model> _onLoaded;
        private GameObject _prefab;
        private GameObject _root;
        private ModelObjectBehaviour _behaviour;
        private float _fScale = 1f;

        // What is playing: the clip, its events, the next event to reach and the clip time.
        private int _idAnim;
        private List<ModelAnimationEventData> _events = new List<ModelAnimationEventData>();
        private int _nextEvent;
        private float _fTime;
        private bool _bLoop;
        private float _fSpeed = 1f;
        private bool _bPaused;
        private readonly Queue<int> _queue = new Queue<int>();
        private int _idResetAnim;
        private readonly Dictionary<int, float> _clipSpeeds = new Dictionary<int, float>();

        public Model(string idModel, string name, Vector3 pos, Action<Model> onLoaded)
        {
            _idModel = idModel;
            _name = name;
            _pos = pos;
            _onLoaded = onLoaded;
        }

        public string ModelID
        {
            get { return _idModel; }
        }

        public ModelData ModelData
        {
            get
            {
                ModelData data;
                getModelDataTable().TryGetValue(_idModel, out data);
                return data;
            }
        }

        public GameObject ModelRootObj
        {
            get { return _root; }
        }

        /// <summary>Whether the model data lists this model id.</summary>
        public static bool IsExist(string idModel)
        {
            return getModelDataTable().ContainsKey(idModel);
        }

        private static Dictionary<string, ModelData> getModelDataTable()
        {
            if (s_ModelData == null)
            {
                TextAsset text = AssetManager.getInstance().loadAsset<TextAsset>("Models/ModelData.json");
                s_ModelData = JsonMapper.ToObject<Dictionary<string, ModelData>>(text.text);
            }
            return s_ModelData;
        }

        /// <summary>
        /// Loads the prefab on a later frame and then calls back; a model whose prefab is missing
        /// never calls back.
        /// </summary>
        public void load()
        {
            string path = "Models/" + _idModel + "/" + _idModel + ".prefab";
            AssetManager.getInstance().loadAssetAsync(path, (bool manual, TaskBase task) =>
            {
                _prefab = AssetManager.getInstance().getAsset(task._taskName) as GameObject;
                task.unloadUnusedAssetbundle();
                if (_prefab == null)
                {
                    Utils.LogSys.LogError("Model prefab not found: " + path);
                    return;
                }
                if (_onLoaded != null)
                {
                    _onLoaded(this);
                }
            });
        }

        /// <summary>Puts an instance of the loaded prefab in the scene, named and placed as given.</summary>
        public void createModel()
        {
            _root = (GameObject)UnityEngine.Object.Instantiate(_prefab, _pos, Quaternion.identity);
            _root.name = _name;
            _root.transform.localScale = Vector3.one * _fScale;
            _behaviour = _root.AddComponent<ModelObjectBehaviour>();
            _behaviour._model = this;
        }

        /// <summary>Scales the model now, or when it is created.</summary>
        public void setScale(float fScale)
        {
            _fScale = fScale;
            if (_root != null)
            {
                _root.transform.localScale = Vector3.one * fScale;
            }
        }

        public void destroy()
        {
            stopAnimation();
            if (_root != null)
            {
                UnityEngine.Object.Destroy(_root);
            }
            _root = null;
            _behaviour = null;
        }

        /// <summary>The bind point of that name under the model; "" and "bp_root" give the root.</summary>
        public Transform getBp(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "bp_root")
            {
                return _root.transform;
            }
            return findChild(_root.transform, name);
        }

        private static Transform findChild(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                Transform found = child.name == name ? child : findChild(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The clip's events sorted by time; empty for a clip the model does not have.</summary>
        public List<ModelAnimationEventData> getAnimEvents(int idAnim)
        {
            List<ModelAnimationEventData> list = new List<ModelAnimationEventData>();
            ModelData data = ModelData;
            Dictionary<string, float> events;
            if (data != null && data.clips.TryGetValue(idAnim.ToString(), out events))
            {
                foreach (KeyValuePair<string, float> pair in events)
                {
                    list.Add(new ModelAnimationEventData { fTime = pair.Value, idAnimation = idAnim, strEventName = pair.Key });
                }
            }
            // A stable sort keeps the written order of events at the same time.
            return list.OrderBy(e => e.fTime).ToList();
        }

        /// <summary>
        /// Plays the clip from its start; a looping clip that is already looping keeps its time.
        /// The fade is a cross-fade length, which blank art has nothing to blend with.
        /// </summary>
        public void playAnimation(int idAnim, WrapMode wrapMode, float speed = 1f, float fade = 0.3f)
        {
            _queue.Clear();
            _idResetAnim = 0;
            bool bLoop = wrapMode == WrapMode.Loop;
            if (bLoop && _bLoop && _idAnim == idAnim)
            {
                _fSpeed = speed;
                return;
            }
            startClip(idAnim, bLoop, speed);
        }

        /// <summary>
        /// Plays the clips once each in turn, then loops idResetAnim (0: the idle clip).
        /// </summary>
        public void playAnimationsAndReset(int[] arrAnims, int idResetAnim, float fade)
        {
            _queue.Clear();
            for (int i = 1; i < arrAnims.Length; ++i)
            {
                _queue.Enqueue(arrAnims[i]);
            }
            _idResetAnim = idResetAnim == 0 ? IDLE_ANIMATION : idResetAnim;
            startClip(arrAnims[0], false, 1f);
        }

        public void stopAnimation()
        {
            _queue.Clear();
            _idResetAnim = 0;
            _idAnim = 0;
        }

        public void idle()
        {
            playAnimation(IDLE_ANIMATION, WrapMode.Loop);
        }

        public void pauseAnimation(bool bPause)
        {
            _bPaused = bPause;
        }

        /// <summary>Sets how fast that clip plays, whenever it plays.</summary>
        public void setAnimationSpeed(int idAnim, float speed)
        {
            _clipSpeeds[idAnim] = speed;
        }

        public void setShader(Shader shader)
        {
            foreach (SkinnedMeshRenderer renderer in _root.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                foreach (Material mat in renderer.materials)
                {
                    mat.shader = shader;
                }
            }
        }

        /// <summary>Tints every material of the model with the colour (r, g, b).</summary>
        public void SetColor(Vector3 color)
        {
            foreach (SkinnedMeshRenderer renderer in _root.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                foreach (Material mat in renderer.materials)
                {
                    mat.SetColor("_Color", new Color(color.x, color.y, color.z));
                }
            }
        }

        private void startClip(int idAnim, bool bLoop, float speed)
        {
            _idAnim = idAnim;
            _events = getAnimEvents(idAnim);
            _nextEvent = 0;
            _fTime = 0f;
            _bLoop = bLoop;
            _fSpeed = speed;
        }

        /// <summary>
        /// Advances the clip by dt seconds and fires each event it reaches. Past the last event a
        /// looping clip starts over, a queued clip follows, or the reset clip starts; a clip
        /// played once then stops.
        /// </summary>
        internal void updateAnimation(float dt)
        {
            if (_idAnim == 0 || _bPaused)
            {
                return;
            }
            float clipSpeed;
            _fTime += dt * _fSpeed * (_clipSpeeds.TryGetValue(_idAnim, out clipSpeed) ? clipSpeed : 1f);
            while (_idAnim != 0 && !_bPaused)
            {
                if (_nextEvent < _events.Count)
                {
                    if (_events[_nextEvent].fTime > _fTime)
                    {
                        return;
                    }
                    // A listener may start another clip; the loop then goes on with that one.
                    _behaviour.fireAnimationEvent(_events[_nextEvent++]);
                    continue;
                }
                float length = _events.Count > 0 ? _events[_events.Count - 1].fTime : 0f;
                if (_bLoop)
                {
                    if (length <= 0f)
                    {
                        return;
                    }
                    _fTime -= length;
                    _nextEvent = 0;
                }
                else if (_queue.Count > 0)
                {
                    startClip(_queue.Dequeue(), false, 1f);
                }
                else if (_idResetAnim != 0)
                {
                    startClip(_idResetAnim, true, 1f);
                    _idResetAnim = 0;
                }
                else
                {
                    _idAnim = 0;
                }
            }
        }
    }
}
