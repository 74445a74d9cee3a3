/*
 * The lobby scene map. On each load it shows one randomly chosen lobby object from a configured
 * list and hides the rest, and it keeps its soundtrack in line with the music setting. The chosen
 * index is also written into the skin's animator, so the animation matches the object shown.
 * OnUnload removes the music listener and clears the selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
	public class MapLobby:MapMenu
	{
		[SerializeField]
		private AudioSource soundTrack;
		public AudioSource SoundTrack { get { return soundTrack; } }

        [SerializeField]
        private List<GameObject> _objects = new List<GameObject>();
        private LobbyObjectEventController _lb_object;

        private int _random;

        [SerializeField]
        private String NameIntLobbyObjectAnimator = "Lobby_choice";
        private Animator _am_skin;
        

        protected override void OnLoad()
		{
			Debug.Log ("[*&^%$#@!`] MapLobby->OnLoad....");
			soundTrack.enabled = Settings.Inst.MusicActive.Bool;

			// Keeps the soundtrack in step with later changes to the music setting, until OnUnload.
			Settings.Inst.MusicActive.OnChanged += UpdateMusic;

			// Needs at least one entry in _objects. Random.Range excludes its int upper bound, so
			// the index is valid whenever the list is not empty.
			_random = UnityEngine.Random.Range (0,_objects.Count);
            _lb_object = _objects[_random].GetComponent<LobbyObjectEventController>();
            for(int i=0; i < _objects.Count; i++)
            {
                _objects[i].SetActive(false);

            }
            _lb_object.gameObject.SetActive(true);
            base.OnLoad();
        }

        private void UpdateMusic()
        {
			soundTrack.enabled = Settings.Inst.MusicActive.Bool;
		}

        protected override void OnUpdateSkin()
        {
            InitSkin();
        }

        private void InitSkin()
        {
            // No lobby object is chosen outside the span from OnLoad to OnUnload, so skin updates
            // at other times do nothing.
            if (_lb_object == null)
            {
                return;
            }
            _am_skin = skin.Animator;
            _am_skin.SetBool("InGame",false);
            _am_skin.SetInteger(NameIntLobbyObjectAnimator,_random);
            _lb_object.SetMain_Person(skin.View);
            _lb_object.GetComponent<LobbyObjectEventController>().Init();
            
        }

        protected override void OnUnload()
		{
            Settings.Inst.MusicActive.OnChanged -= UpdateMusic;
            _am_skin = null;
            _random = 0;
            _lb_object = null;
            base.OnUnload();
		}

        public void StartRandomScene(System.Action callback){
            _lb_object.LobbyAnimatorAction(callback);
        }

        public void SkipScene(){
        }
    }
}
