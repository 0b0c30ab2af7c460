using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tellevio.Base.Settings;
using Tellevio.Licensing;
using Xunit;

namespace Security.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void TheStartCheckWithoutALicenceLeavesTheProgramNotActivated()
        {
            Assert.False(new TellevioLicensing.LicensingTasks().VerifyLicense());
            Assert.False(TellevioLicensing.LicensingTasks.AppActivated);
        }

        [Fact]
        public void ALicenceFileThatIsNotSignedByTheVendorIsRefused()
        {
            // The runtime's layout (signature length, signature, terms), encrypted with its
            // placeholder key, so that only the signature check can refuse it.
            var signature = new byte[128];
            new Random(7).NextBytes(signature);
            var terms = System.Text.Encoding.UTF8.GetBytes("Licensed to: test");
            var plain = BitConverter.GetBytes(signature.Length).Concat(signature).Concat(terms).ToArray();
            using var aes = System.Security.Cryptography.Aes.Create();
            aes.Key = new byte[32];
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, aes.EncryptCbc(plain, new byte[16]));

            Assert.False(new TellevioLicensing.LicensingTasks().VerifyLicense(file));
            Assert.False(TellevioLicensing.LicensingTasks.AppActivated);

            // The loaded file stays the licence in use when the next licensed class is checked.
            new SettingsContainerBase();
            Assert.Equal(IntelliLock.Licensing.LicenseStatus.InvalidSignature, IntelliLock.Licensing.CurrentLicense.Status);
            Assert.Equal(IntelliLock.Licensing.LicenseLocation.HDD, IntelliLock.Licensing.CurrentLicense.License.Location);
        }

        [Fact]
        public void TheHardwareIdIsComputedOnThisMachineAndStaysTheSame()
        {
            var tasks = new TellevioLicensing.LicensingTasks();
            var id = tasks.GetHardwareID();
            Assert.False(string.IsNullOrEmpty(id));
            Assert.Equal(id, tasks.GetHardwareID());
        }

        [Fact]
        public void WithoutALicenceNothingCanBeDeactivatedOrReactivated()
        {
            var tasks = new TellevioLicensing.LicensingTasks();
            tasks.VerifyLicense();
            Assert.Equal("", tasks.InvalidateLicense());
            Assert.False(tasks.ReactivateLicense(Convert.ToBase64String(new byte[32])));
            Assert.False(tasks.ReactivateLicense("not a key"));
            Assert.False(TellevioLicensing.LicensingTasks.AppActivated);
        }
    }
}
