/*
 * Pairs an integer key with a description and an image, and all three are set only by the
 * constructor.
 */
using System;
using System.Drawing;

namespace zalviVo.Data
{
	public class FXChartTypeData
	{
	    public int Key { get; private set; }
		public String Desc { get; private set; }
		public Image Image { get; private set; }

		public FXChartTypeData(int key, String desc, Image image)
		{
		    Key = key;
			Desc = desc;
			Image = image;
		}
	}
}
