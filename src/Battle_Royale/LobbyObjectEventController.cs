/*
 * Coordinates a lobby animation in which this object and a main character act together.
 * SetMain_Person and then Init must run first. Init caches the character's transform, its animator
 * and the left-hand bone found by PathToHand. LobbyAnimatorAction stores a callback and fires this
 * object's trigger. ChangeParent moves the character under ThiefPerson, AnimatorAction fires the
 * character's own trigger, and ItemToHand attaches the item to the character's hand.
 * EndLobbyAction re-centres the character and runs the callback once.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class LobbyObjectEventController : MonoBehaviour
    {
        public GameObject Main_person => main_person;

        public void SetMain_Person(GameObject val)
        {
            main_person = val;
        }

        [SerializeField]
        private UnityEngine.Transform ThiefPerson;

        [SerializeField]
        private Transform ItemForHand;

        [SerializeField]
        private Vector3 LocalPositionItemForHand;

        [SerializeField]
        private Vector3 LocalRotationItemForHand;

        [SerializeField]
        private string PathToHand = "Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt";

        [SerializeField]
        private string NameTriggerMainPersonAnimator = "Lobby_action";

        private GameObject main_person;
        private Transform _tr_main_person;
        private Animator _ar_main_person;
        private UnityEngine.Transform _left_hand_main_person;
        private Animator _ar;

        private System.Action _callback;

        private void Awake()
        {
            _ar = GetComponent<Animator>();
        }

        public void Init()
        {
            _tr_main_person = this.main_person.transform;
            // PathToHand must match the character rig hierarchy exactly, relative to the
            // character's root.
            _left_hand_main_person = this.main_person.transform.Find(PathToHand).transform;
            _ar_main_person = this.main_person.GetComponent<Animator>();
        }

        public void ChangeParent()
        {
            // With worldPositionStays set to true, the character keeps its world pose when
            // reparented; EndLobbyAction later snaps it to the new parent's origin.
            _tr_main_person.SetParent(ThiefPerson, true);
        }

        public void LobbyAnimatorAction(System.Action callback)
        {
            _callback = callback;
            // Without an Animator on this object, the callback is stored but no trigger fires.
            if (_ar)
                _ar.SetTrigger(AnimHash.Lobby_action);
        }

        public void AnimatorAction()
        {
            _ar_main_person.SetTrigger(NameTriggerMainPersonAnimator);
        }

        public void ItemToHand()
        {
            ItemForHand.SetParent(_left_hand_main_person);
            ItemForHand.localPosition = LocalPositionItemForHand;
            ItemForHand.localRotation = Quaternion.Euler(LocalRotationItemForHand);
            ItemForHand.gameObject.SetActive(true);
        }

        public void StartLobbyAction()
        {

        }

        public void EndLobbyAction()
        {
            _tr_main_person.localPosition = Vector3.zero;
            _tr_main_person.localRotation = Quaternion.identity;

            // The field is cleared before the call, so the callback runs at most once per
            // LobbyAnimatorAction, and a callback that starts a new action keeps its new callback.
            var act = _callback;
            _callback = null;
            act?.Invoke();
        }
    }
}
