/*
 * Nine pension document types coded 1 to 9. Each number is written out, so reordering the members
 * keeps their codes.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumPensionTipoDocumento
    {
        DocumentoIdentidad = 1,
        PazYSalvo = 2,
        CertificadoSupervivencia = 3,
        DictamenPerdidaCapacidad = 4,
        ActaAcuerdoApoyo = 5,
        NombramientoCargoPublico = 6,
        CertificacionEscolaridad = 7,
        CertificacionBancaria = 8,
        RetiroVoluntario = 9
    }
}
