/*
 * Unit that spawns its BattleSister model as a Photon scene object and stores it in modelObject.
 */
using UnityEngine;
public class BattleSisters : SoldierBase {



	public BattleSisters(){
	}


	public void   create (Vector2 position,int i){
		GameObject obj = null;
//		切换出战单位模型位置
		float[] x = new float[]{0,-1,-1,0,1,1,1,0,-1};
		float[] y = new float[]{0,0,1,1,1,0,-1,-1,-1};
		switch (teamType) {
		case TeamType.Player1:
			
				// Each index i moves the spawn 42 units along z at height 2; for example, i = 2
				// gives z = position.y + 84.
				obj = PhotonNetwork.InstantiateSceneObject ("SoldierModel/BattleSister", new Vector3 (position.x , 2, position.y  +i*42), elementModel.transform.rotation, 0, null);
			break;
		case TeamType.Player2:
			
				obj = PhotonNetwork.InstantiateSceneObject ("SoldierModel/BattleSister", new Vector3 (position.x, 2, position.y +i*42), elementModel.transform.rotation, 0, null);
			break;

		}
		// For any team other than Player1 or Player2, obj stays null.
		modelObject = obj;

	}

}
