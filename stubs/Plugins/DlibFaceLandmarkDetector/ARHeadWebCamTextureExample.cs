// Stands in for the Dlib face-landmark example (ARHeadWebCamTextureExample: head pose and mouth from the webcam): a device stand-in with no camera, so no face is seen until a host sets one.
using UnityEngine;

namespace DlibFaceLandmarkDetectorExample
{
	public class ARHeadWebCamTextureExample : MonoBehaviour
	{
		// Whether the tracked face has its mouth open.
		public bool isMouthOpen;
	}
}
