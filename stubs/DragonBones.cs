// Stand-in for DragonBones (skeletal animation): the armature records the animation asked for; nothing is drawn.
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        public string armatureName;
        private Animation player = new Animation();

        // Each armature keeps its own player, even when its fields were copied from another by Instantiate.
        public Animation animation
        {
            get
            {
                if (!ReferenceEquals(player.owner, this))
                {
                    player = new Animation { owner = this };
                }
                return player;
            }
        }
    }

    public class Animation
    {
        internal object owner;

        // The last animation played and its play count (-1 = loop forever); visual only.
        public string lastAnimationName { get; private set; }
        public int playTimes { get; private set; }

        public void Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
            this.playTimes = playTimes;
        }
    }
}
