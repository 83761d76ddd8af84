/*
 * Inserts imported energy-billing rows into ENERGIA_TCL, one row per Insertar call. The
 * constructor prepares a single INSERT command with 24 named parameters on the instance's own
 * connection. Insertar only assigns the 24 values and executes that command, so one instance can
 * insert many rows in sequence. Disposing the instance releases the command and then the
 * connection.
 */
namespace EvbeLio.CL.BD
{
    using System;
    using EVROLIN.HG.BD;
    using System.Data;

    /// <summary>
    /// Filas de facturación de energía importadas (ENERGIA_TCL, la tabla que lee el reporte ArchivoPagoEnergia), para EnergiaPrc.
    /// </summary>
    public class EnergiaBD : BaseBD
    {
        /// <summary>
        /// This is created once in the constructor and reused for every row; each call overwrites
        /// all 24 parameter values.
        /// </summary>
        IDbCommand dcIns;
        IDbConnection cnBD;

        public EnergiaBD(Motor MotorBD) : base(MotorBD)
        {
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            // The column list and the placeholder list must stay aligned position by position: the
            // 18th column, FECHA, takes the 18th placeholder, Fecha. Adding a column requires a
            // new entry in each list and a matching ValorParam call in Insertar.
            this.dcIns.CommandText = "Insert into ENERGIA_TCL (SIMBOLO, NIC, VAR, NOMBRE, APELLIDO1, APELLIDO2, NUMCUENTA, VALOR1, VALOR2, KWHCONSUM, VALORKWH, VALORTOTAL1, VALORTOTAL2, IMPORTE, DEUDA, CARGOFIJO, DIASFACTURA, FECHA, AGENCIA, CENCOBRO, REMESA, FECHAPAGO, FECHAFACTURA, FECHALIQUIDACION) values ("
                + this.Motor.CrearParam(this.dcIns, "Simbolo") + "," + this.Motor.CrearParam(this.dcIns, "Nic") + "," + this.Motor.CrearParam(this.dcIns, "Var") + "," + this.Motor.CrearParam(this.dcIns, "Nombre") + "," + this.Motor.CrearParam(this.dcIns, "Apellido1") + "," + this.Motor.CrearParam(this.dcIns, "Apellido2") + "," + this.Motor.CrearParam(this.dcIns, "NumCuenta") + "," + this.Motor.CrearParam(this.dcIns, "Valor1") + "," + this.Motor.CrearParam(this.dcIns, "Valor2") + "," + this.Motor.CrearParam(this.dcIns, "KwhConsum") + "," + this.Motor.CrearParam(this.dcIns, "ValorKwh") + "," + this.Motor.CrearParam(this.dcIns, "ValorTotal1") + "," + this.Motor.CrearParam(this.dcIns, "ValorTotal2") + "," + this.Motor.CrearParam(this.dcIns, "Importe") + "," + this.Motor.CrearParam(this.dcIns, "Deuda") + "," + this.Motor.CrearParam(this.dcIns, "CargoFijo") + "," + this.Motor.CrearParam(this.dcIns, "DiasFactura") + "," + this.Motor.CrearParam(this.dcIns, "Fecha") + "," + this.Motor.CrearParam(this.dcIns, "Agencia") + "," + this.Motor.CrearParam(this.dcIns, "CenCobro") + "," + this.Motor.CrearParam(this.dcIns, "Remesa") + "," + this.Motor.CrearParam(this.dcIns, "FechaPago") + "," + this.Motor.CrearParam(this.dcIns, "FechaFactura") + "," + this.Motor.CrearParam(this.dcIns, "FechaLiquidacion") + ")";
        }

        /// <summary>
        /// ValorTotal2 is the only amount typed as object rather than decimal, so the caller can
        /// pass a non-decimal value. What then reaches the column depends on Motor.ValorParam. The
        /// four DateTime arguments are bound as full date-and-time values.
        /// </summary>
        public void Insertar(string Simbolo, decimal Nic, decimal Var, string Nombre, string Apellido1, string Apellido2, decimal NumCuenta, decimal Valor1, decimal Valor2, decimal KwhConsum, decimal ValorKwh, decimal ValorTotal1, object ValorTotal2, decimal Importe, decimal Deuda, decimal CargoFijo, decimal DiasFactura, DateTime Fecha, decimal Agencia, decimal CenCobro, decimal Remesa, DateTime FechaPago, DateTime FechaFactura, DateTime FechaLiquidacion)
        {
            // Parameters are assigned in the same order as in the INSERT. Every parameter is set
            // on each call, so no value from a previous row can carry over.
            this.Motor.ValorParam(this.dcIns, "Simbolo", Simbolo);
            this.Motor.ValorParam(this.dcIns, "Nic", Nic);
            this.Motor.ValorParam(this.dcIns, "Var", Var);
            this.Motor.ValorParam(this.dcIns, "Nombre", Nombre);
            this.Motor.ValorParam(this.dcIns, "Apellido1", Apellido1);
            this.Motor.ValorParam(this.dcIns, "Apellido2", Apellido2);
            this.Motor.ValorParam(this.dcIns, "NumCuenta", NumCuenta);
            this.Motor.ValorParam(this.dcIns, "Valor1", Valor1);
            this.Motor.ValorParam(this.dcIns, "Valor2", Valor2);
            this.Motor.ValorParam(this.dcIns, "KwhConsum", KwhConsum);
            this.Motor.ValorParam(this.dcIns, "ValorKwh", ValorKwh);
            this.Motor.ValorParam(this.dcIns, "ValorTotal1", ValorTotal1);
            this.Motor.ValorParam(this.dcIns, "ValorTotal2", ValorTotal2);
            this.Motor.ValorParam(this.dcIns, "Importe", Importe);
            this.Motor.ValorParam(this.dcIns, "Deuda", Deuda);
            this.Motor.ValorParam(this.dcIns, "CargoFijo", CargoFijo);
            this.Motor.ValorParam(this.dcIns, "DiasFactura", DiasFactura);
            this.Motor.ValorParam(this.dcIns, "Fecha", Fecha);
            this.Motor.ValorParam(this.dcIns, "Agencia", Agencia);
            this.Motor.ValorParam(this.dcIns, "CenCobro", CenCobro);
            this.Motor.ValorParam(this.dcIns, "Remesa", Remesa);
            this.Motor.ValorParam(this.dcIns, "FechaPago", FechaPago);
            this.Motor.ValorParam(this.dcIns, "FechaFactura", FechaFactura);
            this.Motor.ValorParam(this.dcIns, "FechaLiquidacion", FechaLiquidacion);
            // Exactly one row is written per call. Any database error comes from this execution,
            // after all 24 values have been set.
            this.Motor.EjecutarNoQuery(this.dcIns);
        }

        /// <summary>
        /// When disposing is true, the command is released before the connection it was created on,
        /// and then the base class is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dcIns.Dispose();
                this.cnBD.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
