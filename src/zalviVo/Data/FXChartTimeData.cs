/*
 * Pairs an integer key with a description, both fixed by the constructor.
 */
using System;

namespace zalviVo.Data
{
	public class FXChartTimeData
	{
		public int Key { get; private set; }
		public String Desc { get; private set; }

		public FXChartTimeData(int key, String desc)
		{
			Key = key;
			Desc = desc;
		}
	}
}
