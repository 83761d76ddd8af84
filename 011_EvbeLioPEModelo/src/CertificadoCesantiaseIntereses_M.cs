/*
 * Empty class with no members; its instances carry no data.
 */
namespace EvbeLio.PE.Modelo
{
    public class CertificadoCesantiaseIntereses_M
    {        
    }
}
