// Marker drawing lives in BelveBex and BelveBex.Marker; this namespace is named by a using line only.
namespace BelveBex.GraphObjects.Markers
{
}
