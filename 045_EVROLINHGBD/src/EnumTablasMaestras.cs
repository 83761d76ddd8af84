/*
 * Gives the named master tables fixed numbers from 1 through 23, and most names end in a group
 * suffix such as _TH, _TCL, _TSS or _TPP.
 */
namespace EVROLIN.HG.BD
{
    public enum EnumTablasMaestras
    {
        MENUFAVORITO_TH = 1,
        AUDITORIAPRO_TH = 2,
        VINCULACION_TPP = 3,
        PROCESOLIQUIDACION_TCL = 4,
        FRECUENCIA_TCL = 5,
        CRONOGRAMA_TH = 6,
        LIQUIDACIONBASE_TCL = 7,
        LIQUIDACION_TCL = 8,
        FIA_TCL = 9,
        FIASECFORMULARIO_TCL = 10,
        CESANTIA_TCL = 11,
        PROCESO_TH = 12,
        PETICION_TH = 13,
        CONSULTAMEDICA_TSS = 14,
        ANAMNESIS_TSS = 15,
        PROGRAMASALUD_TSS = 16,
        ENTIDADPROGRAMASALUD_TSS = 17,
        ESCALAVALORES_TSS =18,
        DOCENTE_TPP = 19,
        EJECUCIONPROGRAMASALUD_TSS = 20,
        VACACIONESTOMADASDET_TCL = 21,
        AUSENCIA_TSS =22,
        /// <summary>
        /// This is the only member whose name has no such group suffix.
        /// </summary>
        TIPO_ENTIDAD_PROG_SALUD = 23
    }
}
