using UnityEngine;

namespace Assets.Code {
	public class ParticleCombat : MonoBehaviour {
		
		public float scale; //Grows until it passes a limit, then the object is destroyed.

		/// <summary>
		/// At growth 1 per second from scale 0, the limit is passed after about half a second. The
		/// scale is zeroed so the object vanishes this frame, before Destroy takes effect.
		/// </summary>
		public void Update() {
			float growth = 1f;
			this.scale += Time.deltaTime*growth;
			this.gameObject.transform.localScale = new Vector3(this.scale, this.scale, 1f);
			if (this.scale > 0.5f) {
				gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
				Destroy(this.gameObject);
			}
		}
	}
}
