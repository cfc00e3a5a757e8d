// Stands in for Spine.Unity SkeletonGraphic (a skeleton drawn as UI). Plain stand-in: keeps its Skeleton and
// starting animation; Initialize changes nothing, as nothing is drawn.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public string startingAnimation;
        private Skeleton skeleton;

        public Skeleton Skeleton
        {
            get { if (skeleton == null) skeleton = new Skeleton(); return skeleton; }
        }

        public void Initialize(bool overwrite) { }
    }
}
