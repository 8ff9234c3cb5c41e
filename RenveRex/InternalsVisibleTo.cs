// The DTO mappers of the service connectors are internal; the tests call them directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RenveRex.Tests")]
