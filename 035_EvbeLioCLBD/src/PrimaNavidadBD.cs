/*
 * Reads the liquidated Christmas-bonus provision from Liquidacion_TCL, and deletes or inserts rows
 * in ProvisionPrima_TCL, for a given payroll code and link number. Every method opens its own
 * connection and command through Motor and disposes both on return. Parameters are declared with
 * CrearParam inside the SQL text and then filled by name with ValorParam, so the two names must
 * match.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Provision of the Christmas bonus (prima de navidad) that a confirmed payroll leaves for each link:
    /// the values its "Provision prima" process (CodProceso 95) liquidated, kept in ProvisionPrima_TCL
    /// (table name by confirm: no file shows it).
    /// </summary>
    public class PrimaNavidadBD : BaseBD
    {
        public PrimaNavidadBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// The link's liquidated bonus provision in the payroll (RI rows subtract).
        /// </summary>
        public decimal ValorProvisionLiquidado(string codNomina, decimal numVinculacion)
        {
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                // Each row's Valor is multiplied by -1 when ClaseConcepto is RI and by 1
                // otherwise. For example, rows of 100 and 50 plus one RI row of 30 sum to 120.
                command.CommandText = "Select Sum(Valor * (Case ClaseConcepto When 'RI' Then -1 Else 1 End)) From Liquidacion_TCL " +
                    " WHERE CodNomina=" + Motor.CrearParam(command, "CodNomina") +
                    " AND NumVinculacion=" + Motor.CrearParam(command, "NumVinculacion") +
                    " AND CodProceso=" + Motor.CrearParam(command, "CodProceso");
                Motor.ValorParam(command, "CodNomina", codNomina);
                Motor.ValorParam(command, "NumVinculacion", numVinculacion);
                // Filters on the process given by EnumProceso.Provision_prima, passed as its int
                // value.
                Motor.ValorParam(command, "CodProceso", (int)EnumProceso.Provision_prima);
                return Convert.ToDecimal(Motor.LeerEscalar(command, 0m));
            }
        }

        /// <summary>
        /// Deletes every provision row for the payroll and link and returns what EjecutarNoQuery
        /// reports. InsertarProvision removes nothing, so replacing a provision needs this call
        /// first.
        /// </summary>
        public int EliminarProvision(string codNomina, decimal numVinculacion)
        {
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                command.CommandText = "Delete From ProvisionPrima_TCL WHERE CodNomina=" + Motor.CrearParam(command, "CodNomina") +
                    " AND NumVinculacion=" + Motor.CrearParam(command, "NumVinculacion");
                Motor.ValorParam(command, "CodNomina", codNomina);
                Motor.ValorParam(command, "NumVinculacion", numVinculacion);
                return Motor.EjecutarNoQuery(command);
            }
        }

        public int InsertarProvision(string codNomina, decimal numVinculacion, decimal valor)
        {
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                // Fecha is the only parameter declared with an explicit DbType.DateTime.
                command.CommandText = "Insert Into ProvisionPrima_TCL (CodNomina, NumVinculacion, Valor, Fecha, Usuario) Values (" +
                    Motor.CrearParam(command, "CodNomina") + "," + Motor.CrearParam(command, "NumVinculacion") + "," +
                    Motor.CrearParam(command, "Valor") + "," + Motor.CrearParam(command, "Fecha", DbType.DateTime, 0) + "," + Motor.CrearParam(command, "Usuario") + ")";
                Motor.ValorParam(command, "CodNomina", codNomina);
                Motor.ValorParam(command, "NumVinculacion", numVinculacion);
                Motor.ValorParam(command, "Valor", valor);
                // The timestamp comes from the local clock of the process running this code, and
                // Usuario comes from the certificate held by Motor.
                Motor.ValorParam(command, "Fecha", DateTime.Now);
                Motor.ValorParam(command, "Usuario", Motor.Certificado.Usuario);
                return Motor.EjecutarNoQuery(command);
            }
        }
    }
}
