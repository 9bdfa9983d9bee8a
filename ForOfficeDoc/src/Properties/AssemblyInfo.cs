using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EduOffice.Tests")]
