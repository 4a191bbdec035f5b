// Stand-in for the Oculus SDK's OVR.ovrMatrix4f: a 4 x 4 matrix.
namespace OVR {
	public struct ovrMatrix4f {
		public float[,] m;
	}
}
