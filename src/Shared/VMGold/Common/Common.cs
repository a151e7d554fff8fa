// Namespace the ULIP calculator imports without using a type from it.
namespace Bralerio.Shared.VMGold.Common { }
