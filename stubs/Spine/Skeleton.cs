// Stands in for Spine (runtime skeleton). Plain stand-in: stores the skin name; the pose calls do nothing,
// as nothing is drawn.
namespace Spine
{
    public class Skeleton
    {
        public string Skin { get; private set; }

        public void SetSkin(string skinName) { Skin = skinName; }

        public void SetSlotsToSetupPose() { }
    }
}
