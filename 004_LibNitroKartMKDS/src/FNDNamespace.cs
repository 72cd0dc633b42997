/*
 * Placeholder: MKDSConst imports LibNitro.FND, whose archive reader comes with other work. An empty
 * declaration lets the import resolve in this assembly until then.
 */
namespace LibNitro.FND
{
}
