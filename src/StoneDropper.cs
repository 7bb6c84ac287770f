using UnityEngine;
	using System.Collections;


	/// <summary>
	/// Stone dropper.
	/// </summary>
	public class StoneDropper : MonoBehaviour {
		/// <summary>
		/// Start this instance.
		/// </summary>
		IEnumerator Start() {
			GameMaster.GM.PlaySingle (6); // stone single
			yield return new WaitForSeconds (3f);
			Destroy (gameObject);
		}
	}
