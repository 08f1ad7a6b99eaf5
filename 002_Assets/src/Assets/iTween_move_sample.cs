/*
 * Moves this object with iTween, where the Hashtable-driven MoveTo shuttles in ping-pong between
 * its start position and x = 6, and the add_cube callback spawns a Rigidbody cube at (0, 0.5, 0).
 */
using UnityEngine;
using System.Collections;

// iTweenサンプル３
// MoveToメソッドに、イベント追加と途中でスタート位置に戻る
public class iTween_move_sample : MonoBehaviour
{
	void Start()
	{
		// gameObject = このスクリプトが添付されているゲームオブジェクト
		GameObject obj = this.gameObject;
		
		// 移動メソッド
		iTween.MoveTo(obj,new Vector3(2,0,0),2);//簡易指定
		
		Hashtable param = new Hashtable();
		// Only x is given, so y and z keep their current values during the move.
		param.Add("x", 6 );
		param.Add("time",4);
		param.Add("delay", 0.1f); //指定秒数後にスタート
		param.Add("oncomplete","add_cube");//イベント追加（iTweenの移動が完了後）
		param.Add("looptype",iTween.LoopType.pingPong ); //開始地点とtargetの間を往復する
		iTween.MoveTo(obj,param);//アドオン指定
	}
	
	void Update()
	{
		
	}
	
	// キューブを作るメソッド
	void add_cube()
	{
		// ゲームオブジェクトのプリミティブを作成
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// BoxColliderを持っているので、Componentは、Rigidbodyのみ追加
		cube.AddComponent("Rigidbody");
		
		// 原点の位置を移動
		cube.transform.position = new Vector3(0 , 0.5f , 0);
	}
}
