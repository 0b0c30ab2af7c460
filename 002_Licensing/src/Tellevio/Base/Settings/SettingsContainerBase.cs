/*
 * Holds project and save settings as bindable properties and reports changes through
 * PropertyChanged. License validation for the type runs once, in the static constructor, before
 * any instance exists, and each instance constructor then calls Initializer.Initialize. Every
 * setter stores the value and then calls OnPropertyChanged with the property's name, which invokes
 * any subscribers. The four project properties and ProgressBarMessage skip notification when the
 * value is unchanged, and the remaining setters always notify.
 */
using Bootstrap;
using Licensing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;

namespace Tellevio.Base.Settings;

/// <summary>
/// LicenseManager.Validate reads this attribute to choose DesignLicenseProvider as the provider
/// that decides whether the type is licensed.
/// </summary>
[LicenseProvider(typeof(DesignLicenseProvider))]
public class SettingsContainerBase : INotifyPropertyChanged
{
    /// <summary>
    /// Runs once per process before the first instance or static access. If Validate throws a
    /// LicenseException, type initialization fails and every later use of the type throws
    /// TypeInitializationException.
    /// </summary>
    static SettingsContainerBase()
    {
        LicenseManager.Validate(typeof(SettingsContainerBase));
    }

    public SettingsContainerBase()
    {
        Initializer.Initialize();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The null-conditional call makes raising with no subscribers a no-op. The name passed must
    /// match the property's name exactly, since that string is all the event args carry.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public string ProjectName
    {
        get
        {
            return this.m_ProjectName;
        }
        set
        {
            // String != compares by value, so assigning "A" to a field already holding "A" raises
            // nothing, while going from null to "" counts as a change and raises.
            if (this.m_ProjectName != value)
            {
                this.m_ProjectName = value;
                this.OnPropertyChanged("ProjectName");
            }
        }
    }

    public string ProjectID
    {
        get
        {
            return this.m_ProjectID;
        }
        set
        {
            if (this.m_ProjectID != value)
            {
                this.m_ProjectID = value;
                this.OnPropertyChanged("ProjectID");
            }
        }
    }

    public string ProjectDate
    {
        get
        {
            return this.m_ProjectDate;
        }
        set
        {
            if (this.m_ProjectDate != value)
            {
                this.m_ProjectDate = value;
                this.OnPropertyChanged("ProjectDate");
            }
        }
    }

    public string ProjectManager
    {
        get
        {
            return this.m_ProjectManager;
        }
        set
        {
            if (this.m_ProjectManager != value)
            {
                this.m_ProjectManager = value;
                this.OnPropertyChanged("ProjectManager");
            }
        }
    }

    public string ProgressBarMessage
    {
        get
        {
            return this.m_ProgressBarMessage;
        }
        set
        {
            if (this.m_ProgressBarMessage != value)
            {
                this.m_ProgressBarMessage = value;
                this.OnPropertyChanged("ProgressBarMessage");
            }
        }
    }

    public string ReportFilePath
    {
        get
        {
            return this.m_ReportFilePath;
        }
        set
        {
            // There is no equality check here, so assigning the same path again still raises
            // PropertyChanged, unlike the five string properties above.
            this.m_ReportFilePath = value;
            this.OnPropertyChanged("ReportFilePath");
        }
    }

    public string DocumentPassword
    {
        get
        {
            return this.m_DocumentPassword;
        }
        set
        {
            this.m_DocumentPassword = value;
            this.OnPropertyChanged("DocumentPassword");
        }
    }

    public bool SaveSettingsCreateSubFolders
    {
        get
        {
            return this.m_SaveSettingsCreateSubFolders;
        }
        set
        {
            // Like the other flags, assigning the current value still notifies.
            this.m_SaveSettingsCreateSubFolders = value;
            this.OnPropertyChanged("SaveSettingsCreateSubFolders");
        }
    }

    public bool SaveSettingsCopyOrigFiles2SubFolders
    {
        get
        {
            return this.m_SaveSettingsCopyOrigFiles2SubFolders;
        }
        set
        {
            this.m_SaveSettingsCopyOrigFiles2SubFolders = value;
            this.OnPropertyChanged("SaveSettingsCopyOrigFiles2SubFolders");
        }
    }

    public bool SaveSettingsZipFiles
    {
        get
        {
            return this.m_SaveSettingsZipFiles;
        }
        set
        {
            this.m_SaveSettingsZipFiles = value;
            this.OnPropertyChanged("SaveSettingsZipFiles");
        }
    }

    /// <summary>
    /// None of the fields is initialized, so the string properties return null and the flags false
    /// until first set.
    /// </summary>
    private string m_ProjectName;

    private string m_ProjectID;

    private string m_ProjectDate;

    private string m_ProjectManager;

    private string? m_ProgressBarMessage;

    private string? m_ReportFilePath;

    private string? m_DocumentPassword;

    private bool m_SaveSettingsCreateSubFolders;

    private bool m_SaveSettingsCopyOrigFiles2SubFolders;

    private bool m_SaveSettingsZipFiles;
}
