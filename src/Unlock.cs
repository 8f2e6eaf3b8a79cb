using System;

[Serializable]
public class Unlock {
	public enum Type { Item, Furniture }

	public Type type;
	public string id;
	public string category;

	public Unlock(Type type, string id, string category) {
		this.type = type;
		this.id = id;
		this.category = category;
	}

	public void DoUnlock() {
		if (type == Type.Item) {
			GameManager.Game.UnlockItem(id);
			GameManager.GameUI.notification.Unlocked(GameManager.Game.Items[id]);
		} else {
			GameManager.Game.UnlockFurniture(category, id);
			GameManager.GameUI.notification.Unlocked(GameManager.Game.Furniture[category][id]);
		}
	}
}
