using UnityEngine;

/// <summary>
/// Awake deserializes the tree and sets its Agent so both are ready before any Start runs.
/// </summary>
[AddComponentMenu("Miscellaneous/BTAgent")]
public class BTAgent : MonoBehaviour {

	public BTAsset Asset;
	[System.NonSerialized] //This stops the BehaviorTree from being serialized.
	public BehaviorTree Tree = null;

		#region Events
	/// <summary>
	/// Generic Delegate used for all the Impulse Events.
	/// </summary>
	/// <param name="objs">Objects passed by the event caller.</param>
	public delegate void ImpulseDelegate(object[] objs);
	
	/// <summary>
	/// The player near impulse event.
	/// </summary>
	public event ImpulseDelegate PlayerNearImpulse;
		#endregion

		#region Event Responses
	/// <summary>
	/// Sends a Player  Near Impulse to the Tree.
	/// </summary>
	public void OnPlayerNear() {
		// Passes null, so impulse handlers must not read objs.
		if(PlayerNearImpulse != null) PlayerNearImpulse(null);
	}
		#endregion

		#region Unity Functions
	public void Awake() {		
		if (Asset != null) {
			Tree = Asset.Deserialize();
			Tree.Agent = this;
		}
	}
	
	void Start() {
		// Initialize needs the owning GameObject. A missing Asset leaves Tree null, which only
		// logs here and is skipped in Update.
		if(Tree != null) Tree.Initialize(gameObject);
		else Debug.LogError("BTAsset not set in " + gameObject.name);
	}
	
	
	public void Update() {
		if(Tree != null) Tree.Update();
	}
		#endregion
}
