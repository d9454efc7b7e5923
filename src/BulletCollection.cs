using UnityEngine;

/// <summary>
/// Класс, следящий за всеми пулями
/// </summary>
public class BulletCollection : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
	
	public void clear() {
		// Passing true includes inactive children, so pooled bullets that are disabled are
		// despawned as well.
		Bullet [] bullets = GetComponentsInChildren<Bullet>(true);
		foreach (Bullet b in bullets) {
			TrashMan.despawn (b.gameObject);
		}
	}
}
