using log4net;
using Microsoft.CSharp.RuntimeBinder;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Tellevio.CorelDraw.Language;
using System;
using System.Runtime.CompilerServices;

namespace Tellevio.CorelDraw.Export
{
	public partial class TextPreprocessing
	{
		private static void MakeAllTextFit(dynamic oshape, int staticId)
		{
			// Frames without word wrap are skipped.
			if ((int)oshape.TextFrame.WordWrap == 0)
			{
				return;
			}
			// Failures are only logged, so export continues.
			try
			{
				double width = oshape.Width;
				int num = 0;
				// Doubles the width up to 12 times, so at most 4096 times the start, e.g. 10
				// becomes 40960.
				while (num < 12 && (bool)oshape.TextFrame.IsTextOverflown)
				{
					oshape.Width = (double)oshape.Width * 2.0;
					num++;
				}
				// Logged only if a widening happened.
				if ((double)oshape.Width != width)
				{
					ILog ilog = TextPreprocessing.algoSerializer;
					string arg = "[TextPreprocessing] ";
					int num2 = staticId;
					ilog.Info(arg + num2 + " : Переполнили ширину, было: " + width + " стало: " + (double)oshape.Width);
				}
				if ((bool)oshape.TextFrame.IsTextOverflown)
				{
					ILog ilog2 = TextPreprocessing.algoSerializer;
					string message = "[TextPreprocessing] " + staticId + " : Переполнен текст";
					ilog2.Warn(message);
				}
			}
			catch (Exception ex)
			{
				ILog ilog3 = TextPreprocessing.algoSerializer;
				string message2 = "[TextPreprocessing] " + staticId + " : Exception - " + ex.Message;
				ilog3.Warn(message2);
			}
		}
	}
}
