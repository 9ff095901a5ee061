// Enemy balance: health and attack grow with the floor; middle bosses (every 10th) and big bosses (every 100th) are stronger.
using System;

public class CommonDefine
{
	public static long CalculationEnemyHealthPoint(int stage)
	{
		double hp = 30.0 + 12.0 * stage + 0.6 * stage * stage;
		// Stage 9: 30 + 108 + 48.6 = 186.6, times 5 for a middle boss = 933. Math.Round sends
		// midpoints to the even neighbour.
		return (long)Math.Round(hp * BossFactor(stage, 5.0, 20.0));
	}

	public static long CalculationEnemyAttackPoint(GEnemy enemy)
	{
		int stage = GameDefine.Define._stage.Int;
		double att = 5.0 + 1.5 * stage + 0.02 * stage * stage;
		return (long)Math.Round(att * BossFactor(stage, 1.5, 3.0));
	}

	static double BossFactor(int stage, double middle, double big)
	{
		// Checked first because every 100th stage also passes the 10th test; stage is zero-based,
		// so stage 99 is a big boss.
		if ((stage + 1) % 100 == 0) return big;
		if ((stage + 1) % 10 == 0) return middle;
		return 1.0;
	}
}
