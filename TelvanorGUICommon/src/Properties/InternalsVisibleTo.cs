using System.Runtime.CompilerServices;

// The Configurator's tree forms (003) build this library's tree visitors, several of which are internal.
[assembly: InternalsVisibleTo("Configurator")]
