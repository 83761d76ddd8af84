/*
 * Binds LsSel to SubProgramaPlanSegSal_TSO over CodSubPrograma and SubPrograma, optionally
 * narrowed to one program code given as text.
 */
using System;
using System.Globalization;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class SubProgramaLsSel : LsSel
    {
        public SubProgramaLsSel(Motor motor, bool AgregarItemTodo) : base(motor, "SubProgramaPlanSegSal_TSO", "CodSubPrograma", "SubPrograma", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        public SubProgramaLsSel(Motor motor, bool AgregarItemTodo, string codPrograma) : base(motor, "SubProgramaPlanSegSal_TSO", "CodSubPrograma", "SubPrograma", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Empty text adds no filter; other text is parsed in the invariant culture, so "7"
            // gives "codprograma = 7" and non-numeric text throws.
            if (!codPrograma.Equals(string.Empty))
                this.Condicion = "codprograma = " + decimal.Parse(codPrograma, NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
