using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Reads that the other pieces and InteresesCesantiasPrc call.
    /// </summary>
    public partial class InteresesCesantiasBD : BaseBD
    {
        /// <summary>
        /// The employee's severance fund affiliation; null when the employee has none.
        /// </summary>
        public AfiliadoFondo_MFM ObtenerAfiliacionFondo(decimal codEmpleado)
        {
            return _contexto.AfiliadoFondo_MFM.FirstOrDefault(a => a.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// TIPO of each severance payment of the employee, by CODPAGOCESANTIA (the column is not mapped in
        /// PagoCesantia_MCL, which other contexts read too).
        /// </summary>
        public Dictionary<decimal, string> TiposPagoCesantia(decimal codEmpleado)
        {
            Dictionary<decimal, string> tipos = new Dictionary<decimal, string>();
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                command.CommandText = "Select CodPagoCesantia, Tipo From PagoCesantia_TCL " +
                    " WHERE CodEmpleado=" + Motor.CrearParam(command, "CodEmpleado");
                Motor.ValorParam(command, "CodEmpleado", codEmpleado);
                foreach (DataRow fila in Motor.CargarDatos(command).Rows)
                    tipos[Convert.ToDecimal(fila["CodPagoCesantia"])] = Convert.ToString(fila["Tipo"]);
            }
            return tipos;
        }
    }
}
