/*
 * Eight pension-schema actions, 1 to 8, then seven aliases that reuse those values; 6,
 * PensionadoOTDatos, has no alias. An alias and its target are one constant, so a switch may hold
 * only one of them.
 */
namespace FendaNo.Modelo.PE.TO
{
    public enum EnumAccionEsquemaPensionados_TO
    {
        UltimaVinculacionDetXCodEmpleado = 1,
        UltimaVinculacionDet = 2,
        BasicoFecha = 3,
        Pensionado = 4,
        SustitucionPrevia = 5,
        PensionadoOTDatos = 6,
        PensionadoReconocidas = 7,
        PensionadoOTDatosXRadicado = 8,
        // names under which the TO PrestacionPrc.AccionEsquemaPensionados switch reads the same 8 actions, in the same order
        BasicoVinculacionDet = UltimaVinculacionDetXCodEmpleado,
        BasicoVinculacionDetDocumento = UltimaVinculacionDet,
        BasicoOTDatos = BasicoFecha,
        PensionadoTipoPension = Pensionado,
        PensionSustitucionPrevia = SustitucionPrevia,
        /// <summary>
        /// Maps to 7, PensionadoReconocidas, not to 6 PensionadoOTDatos.
        /// </summary>
        PensionadoOTDatosListaPorDocumento = PensionadoReconocidas,
        PensionadoOTDatosPorRadicado = PensionadoOTDatosXRadicado,
    }
}
