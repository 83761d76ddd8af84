/*
 * Mixed-case copy of Mes_MSS: a decimal code and its text.
 */
namespace EvbeLio.SS.Modelo
{
    public class MesModelView
    {
        public decimal CodMes { get; set; }
        public string Mes { get; set; }
    }
}
