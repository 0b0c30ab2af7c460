/*
 * Holds one row of a language-folder grid: an activation flag, a folder text and a delete flag. It
 * uses plain get/set properties and raises no change events, and it requires a license before
 * first use.
 */
using System;
using System.ComponentModel;
using Licensing;

namespace Tellevio.CorelDraw.Settings
{
	[Serializable]
	[LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
	public class LanguageFoldersforGrid
	{
		private bool _activateFolder;

		private string _languageFolders;

		private bool _deleteFolder;

		public bool ActivateFolder
		{
			get
			{
				return _activateFolder;
			}
			set
			{
				_activateFolder = value;
			}
		}

		public string LanguageFolders
		{
			get
			{
				return _languageFolders;
			}
			set
			{
				_languageFolders = value;
			}
		}

		public bool DeleteFolder
		{
			get
			{
				return _deleteFolder;
			}
			set
			{
				_deleteFolder = value;
			}
		}

		public LanguageFoldersforGrid()
		{
		}

		/// <summary>
		/// Runs once before the type is first used. LicenseManager.Validate throws if no license is
		/// granted, and the type then cannot be initialised.
		/// </summary>
		static LanguageFoldersforGrid()
		{
			LicenseManager.Validate(typeof(LanguageFoldersforGrid));
		}
	}
}
