/*
 * Holds one hero's data record behind a read-write ObjData property.
 */
using UnityEngine;

public class UIHero : MonoBehaviour {

	// Card info
	private GameStruct.HeroData _objData;
	public GameStruct.HeroData ObjData {
		get { return _objData; }
		set { _objData = value; }
	}
}
