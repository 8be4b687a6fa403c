/*
 * Shows an int on the tk2dTextMesh found in Awake as preFix, number and postFix, and rebuilds the
 * mesh only when the value changes.
 */
using UnityEngine;

public class NumberBufferForTk2dTextMesh : MonoBehaviour {
		private int previousValue;
		bool isNeverUsed = true;
		public string postFix;
		public string preFix;
		public tk2dTextMesh tk2dTextMeshInstance;
		public int IntValue {
			get { return previousValue; }
			set {
				if(tk2dTextMeshInstance == null) return;
				// The first set always draws, even 0, which matches previousValue's default; with
				// no mesh, nothing is stored.
				if(isNeverUsed || previousValue != value)
				{
						previousValue = value;
						if(tk2dTextMeshInstance != null)
						{
								tk2dTextMeshInstance.text = preFix + previousValue.ToString() + postFix;
								tk2dTextMeshInstance.Commit();
						}
						isNeverUsed = false;
				}
			}
		}
		
		void Awake () {
				tk2dTextMeshInstance = GetComponent<tk2dTextMesh>();
		}

		public void SetString (string valueString) {
				tk2dTextMeshInstance.text = valueString;
				tk2dTextMeshInstance.Commit();
		}
}
