/*
 * Forwards energy billing records to EnergiaBD, which is created once with the same Motor in the
 * constructor.
 */
using System;


using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    public class EnergiaPrc : BasePrc
    {
        EnergiaBD bdEnergia;

        public EnergiaPrc(Motor MotorBD) : base(MotorBD)
        {
            bdEnergia = new EnergiaBD(MotorBD);
        }

        /// <summary>
        /// Inserta una Energia
        /// </summary>
        public void Insertar(string Simbolo, decimal Nic, decimal Var, string Nombre, string Apellido1, string Apellido2, decimal NumCuenta, decimal Valor1, decimal Valor2, decimal KwhConsum, decimal ValorKwh, decimal ValorTotal1, object ValorTotal2, decimal Importe, decimal Deuda, decimal CargoFijo, decimal DiasFactura,  DateTime Fecha, decimal Agencia, decimal CenCobro, decimal Remesa, DateTime FechaPago, DateTime FechaFactura, DateTime FechaLiquidacion)
        {
            // All 24 values go through unchanged and in the same order. ValorTotal2 is typed
            // object, so unlike the other amounts it accepts any value, including null.
            bdEnergia.Insertar(Simbolo, Nic, Var, Nombre, Apellido1, Apellido2, NumCuenta, Valor1, Valor2, KwhConsum, ValorKwh, ValorTotal1, ValorTotal2, Importe, Deuda, CargoFijo, DiasFactura, Fecha, Agencia, CenCobro, Remesa, FechaPago, FechaFactura, FechaLiquidacion);
        }

    }

}
