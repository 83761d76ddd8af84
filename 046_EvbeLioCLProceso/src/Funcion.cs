/*
 * Holds one function entry's settings as public fields, four of them filled from the constructor's
 * arguments.
 */
using System.Data.SqlClient;

namespace EvbeLio.CL.Proceso
{
    public class Funcion
    {
        public string CodFuncion;
        public string ValorDefecto;
        public string CadenaInvocar;
        public string ComandoSql;
        public string TipoCampo;

        public Funcion(string CodFuncion, string ValorDefecto, string CadenaInvocar, string TipoCampo)
        {
            this.CodFuncion = CodFuncion;
            this.ValorDefecto = ValorDefecto;
            this.CadenaInvocar = CadenaInvocar;
            // ComandoSql is not an argument; it starts empty rather than null, so reading it
            // before assignment gives "".
            this.ComandoSql = "";
            this.TipoCampo = TipoCampo;
        }
    }
}
