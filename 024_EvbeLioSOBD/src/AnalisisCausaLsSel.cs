/*
 * Binds LsSel to AnalisisCausa_TSO over CodAnalisisCausa and AnalisisCausa, filtered by codpadre.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class AnalisisCausaLsSel : LsSel
    {
        public AnalisisCausaLsSel(Motor motor, bool agregarItemTodo, decimal codPadre = -79228162514264337593543950335m) : base(motor, "AnalisisCausa_TSO", "CodAnalisisCausa", "AnalisisCausa", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            // The default argument equals decimal.MinValue, so omitting codPadre selects rows
            // where codpadre IS NULL, while codPadre 5 gives "codpadre = 5".
            if (codPadre.Equals(decimal.MinValue))
                this.Condicion = "codpadre IS NULL";
            else
                this.Condicion = "codpadre = " + codPadre;
        }
    }
}
