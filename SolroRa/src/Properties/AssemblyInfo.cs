using System.Runtime.CompilerServices;

// ForOfficeDoc uses the add-in's registry helper; the tests reach its internal classes.
[assembly: InternalsVisibleTo("ForOfficeDoc")]
[assembly: InternalsVisibleTo("EduOffice.Tests")]
