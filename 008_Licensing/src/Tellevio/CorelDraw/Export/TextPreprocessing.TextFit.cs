/*
 * Widens a word-wrapped, dynamically accessed text shape until its text stops overflowing, and
 * logs under the given id any width change, leftover overflow or exception.
 */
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
			// A frame whose WordWrap reads 0 is left untouched.
			if ((int)oshape.TextFrame.WordWrap == 0)
			{
				return;
			}
			try
			{
				double width = oshape.Width;
				int num = 0;
				// Doubling at most 12 times caps growth at 4096 times the start, so a width of 10
				// ends at 40960 at most.
				while (num < 12 && (bool)oshape.TextFrame.IsTextOverflown)
				{
					oshape.Width = (double)oshape.Width * 2.0;
					num++;
				}
				if ((double)oshape.Width != width)
				{
					log.Info("[TextPreprocessing] " + staticId + " : Переполнили ширину, было: " + width + " стало: " + (double)oshape.Width);
				}
				if ((bool)oshape.TextFrame.IsTextOverflown)
				{
					log.Warn("[TextPreprocessing] " + staticId + " : Переполнен текст");
				}
			}
			catch (Exception ex)
			{
				log.Warn("[TextPreprocessing] " + staticId + " : Exception - " + ex.Message);
			}
		}
	}
}
