/*
 * Holds fixed codes for averaging type, calculation method and result options.
 */
namespace EvbeLio.PE.Proceso
{
    public enum EnumTipoPromedio
    {
        Doceava = 1,
        Promedio_360 = 2,
        No_Aplica = 3
    }

    public enum EnumMetodoCalculo
    {
        Ultimo_Salario = 1,
        Promedio_Anualidad = 2,
        MesesIguales = 3,
        AñosIguales = 4
    }

    public enum EnumResultadoOpciones
    {
        Resultados_Secretaria = 1,
        Resultados_Galbedex = 2,
        /// <summary>
        /// Result options use 1, 2 and 4, distinct bits that OR without overlap.
        /// </summary>
        Resultados_Motivo = 4
    }
}
