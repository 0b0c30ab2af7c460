// The Photoshop program (023's App) names the built licensing copy's internal provider in its
// [LicenseProvider] attribute.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("OblaNia")]
// The tests read the status of the licence in use.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Security.Tests")]
