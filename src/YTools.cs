/*
 * Finds the constant C of a pseudo-random distribution, whose n-th try since the last success
 * succeeds with chance min(1, n * C), such that the average success rate equals p.
 */
using UnityEngine;
using System;
public class YTools
{
	public YTools()
	{
    }
    public class PRDRandom
    {
        public static float CfromP(float p)
        {
            float min = p;
            float max = 0;

            float c;
            float p_assumed_actual;
            float p_assumed = 1;
            // Bisects between a bound starting at p and one at 0 until two successive rates are
            // exactly equal.
            while (true)
            {
                c = (min + max) / 2;
                p_assumed_actual = PfromC(c);
                if (Math.Abs(p_assumed_actual - p_assumed) <= 0)
                {
                    //allow approximations
                    break;
                }

                if (p_assumed_actual > p)
                {
                    min = c;
                }
                else
                {
                    max = c;
                }

                p_assumed = p_assumed_actual;
            }
            return c;
        }


        private static float PfromC(float C)
        {
            float pmf = 0;
            float pdfRun = 0;
            float cmul = 0;
            // E.g. C = 0.5: the run ends on try 1 or 2 with chance 0.5 each, mean length 1.5, so
            // the rate is 1 / 1.5, about 0.667.
            int maxFails = (int)Math.Ceiling(1 / C);
            for (int n = 1; n <= maxFails; n++)
            {
                pmf = Math.Min(1, n * C) * (1 - pdfRun);
                pdfRun += pmf;
                cmul += n * pmf;
            }

            return 1 / cmul;
        }
    }
}
