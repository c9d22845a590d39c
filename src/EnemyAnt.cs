/*
 * Sets up the ant enemy: base HP 10, animation "mv", and a skin and speed chosen by variant (0.05,
 * 0.06 or 0.07). It then hands off to Enemy.SetEnemy for wave and boss scaling. A variant outside
 * the six cases leaves _skinname unset, and Start then does nothing.
 */
using UnityEngine;

public class EnemyAnt : Enemy
{
	protected int _baseHp = 10;

	protected override void Start()
	{
		base.Start();
	}
	
	public override void SetEnemy(GameCommon.eEnemyVar enemy, bool isBoss, int wave, int gold, int cash, int medal, int lane)
	{
		switch(enemy)
		{
		case GameCommon.eEnemyVar.var0:
			_skinname = "b_ant";
			_moveSpeed = 0.05f;
			break;
		case GameCommon.eEnemyVar.us:
			_skinname = "b_ant_us";
			_moveSpeed = 0.06f;
			break;
		case GameCommon.eEnemyVar.mx:
			_skinname = "b_ant_mx";
			_moveSpeed = 0.07f;
			break;
		case GameCommon.eEnemyVar.uk:
			_skinname = "b_ant_uk";
			_moveSpeed = 0.05f;
			break;
		case GameCommon.eEnemyVar.fr:
			_skinname = "b_ant_fr";
			_moveSpeed = 0.06f;
			break;
		case GameCommon.eEnemyVar.eg:
			_skinname = "b_ant_eg";
			_moveSpeed = 0.07f;
			break;
		}

		_rscAniMove = "mv";
		_enemyType = GameCommon.eEnemyType.ant;
		_maxHp = _baseHp;
		base.SetEnemy(enemy, isBoss, wave, gold, cash, medal, lane);
	}
}
