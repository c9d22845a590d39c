/*
 * Sets up the mantis enemy, which has the highest base HP of these four at 30. It uses animation
 * "mv_01" and a per-variant skin and speed from 0.05 to 0.07. Enemy.SetEnemy then applies the wave
 * and boss scaling. An unlisted variant leaves _skinname unset, so Start returns early.
 */
using UnityEngine;

public class EnemyMantis : Enemy
{
	protected int _baseHp = 30;
	
	protected override void Start()
	{
		base.Start();
	}
	
	public override void SetEnemy(GameCommon.eEnemyVar enemy, bool isBoss, int wave, int gold, int cash, int medal, int lane)
	{
		switch(enemy)
		{
		case GameCommon.eEnemyVar.var0:
			_skinname = "b_mantis";
			_moveSpeed = 0.05f;
			break;
		case GameCommon.eEnemyVar.us:
			_skinname = "b_mantis_us";
			_moveSpeed = 0.06f;
			break;
		case GameCommon.eEnemyVar.mx:
			_skinname = "b_mantis_mx";
			_moveSpeed = 0.07f;
			break;
		case GameCommon.eEnemyVar.uk:
			_skinname = "b_mantis_uk";
			_moveSpeed = 0.05f;
			break;
		case GameCommon.eEnemyVar.fr:
			_skinname = "b_mantis_fr";
			_moveSpeed = 0.06f;
			break;
		case GameCommon.eEnemyVar.eg:
			_skinname = "b_mantis_eg";
			_moveSpeed = 0.07f;
			break;
		}
		
		_rscAniMove = "mv_01";
		_enemyType = GameCommon.eEnemyType.mantis;
		_maxHp = _baseHp;
		base.SetEnemy(enemy, isBoss, wave, gold, cash, medal, lane);
	}
}
