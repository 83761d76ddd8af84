/*
 * Identity document types coded 1 to 13, each name with its own number.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumTipoDocumento
    {
        CC = 1,CedulaExtran = 2,PS = 3,NITPJ = 4,TI = 5,RC = 6,NITEXT = 7,NITPN = 8,CertCabildo = 9,CD = 10,MenorsinIdentifi = 11, Salvoconducto =12, Certnacidovivo = 13 //PEN-344
    }
}
