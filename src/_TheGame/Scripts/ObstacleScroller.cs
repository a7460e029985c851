/*
 * Scrolls the object along Z at constant speed with a DOTween sequence built once in Start; the
 * speed comes from the FloatVariable if one is assigned, else from the static ScrollSpeed that all
 * instances share.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts {
    public class ObstacleScroller : MonoBehaviour {
        public static float ScrollSpeed = 10;
        public FloatVariable ScrollVelocity;
        public bool inverse;
        public bool Repeate;
        private float moveZby = 200;


        private void Start() {
            Sequence mySequence = DOTween.Sequence();
            
            float direction=1;
            if (inverse)
            {
                direction=-1;
            }
            
            mySequence.Append(
                
                (
                    ( 
                        transform.DOMoveZ( direction*moveZby, moveZby/getScrollVelocity() ,false)
                        ).SetRelative()).SetEase( Ease.Linear)
            );
            
            if(Repeate)
                mySequence.SetLoops(-1, LoopType.Incremental);
          
            mySequence.Play();
        }

      
        private float getScrollVelocity() => ScrollVelocity!=null?ScrollVelocity.Value : ScrollSpeed;
    }
}
