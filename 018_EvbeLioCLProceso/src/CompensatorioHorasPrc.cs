/*
 * Maintains limits of compensatory hours at two levels, per company position and grade and per
 * individual vinculación, by forwarding each operation to CompensatorioHorasBD. The two
 * Seleccionar overloads fill different tables on the same data object and return the table that
 * matches the level queried.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    public class CompensatorioHorasPrc : BasePrc
    {
        CompensatorioHorasBD bdCompensatorioHoras;

        public CompensatorioHorasPrc(Motor MotorBD) : base(MotorBD)
        {
            bdCompensatorioHoras = new CompensatorioHorasBD(MotorBD);
        }

        /// <summary>
        /// Disposes the data object that the constructor created, then runs the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCompensatorioHoras.Dispose();
            }
            base.Dispose(disposing);
        }

        public DataTable Seleccionar(string CodCargoEmpresa, string Grado)
        {
            bdCompensatorioHoras.Seleccionar(CodCargoEmpresa, Grado);
            return bdCompensatorioHoras.TablaCompensatorioCargoEmpresa;
        }

        public DataTable Seleccionar(string NumVinculacion)
        {
            bdCompensatorioHoras.Seleccionar(NumVinculacion);
            return bdCompensatorioHoras.TablaCompensatorioVinculacion;
        }

        public void Insertar(string CodCargoEmpresa, string Grado, decimal LimiteHorasExtra)
        {
            bdCompensatorioHoras.Insertar(CodCargoEmpresa, Grado, LimiteHorasExtra);
        }

        /// <summary>
        /// A limit for a vinculación is written only when the vinculación exists and is active;
        /// position-level limits have no such check.
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal LimiteHoras)
        {
            using (UtilCLBD dbUtil = new UtilCLBD(Motor))
            {
                if (dbUtil.VinculacionActiva(NumVinculacion) == false) throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }
            bdCompensatorioHoras.Insertar(NumVinculacion, LimiteHoras);
        }

        public void Actualizar(string CodCargoEmpresa, string Grado, decimal LimiteHorasExtra)
        {
            bdCompensatorioHoras.Actualizar(CodCargoEmpresa, Grado, LimiteHorasExtra);
        }

        public void Actualizar(string NumVinculacion, decimal LimiteHoras)
        {
            using (UtilCLBD dbUtil = new UtilCLBD(Motor))
            {
                // NumVinculacion arrives as text here and is parsed for the check, so a
                // non-numeric value throws FormatException before the update.
                if (dbUtil.VinculacionActiva(decimal.Parse(NumVinculacion)) == false) throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }
            bdCompensatorioHoras.Actualizar(NumVinculacion, LimiteHoras);
        }

        public void Eliminar(string CodCargoEmpresa, string Grado)
        {
            bdCompensatorioHoras.Eliminar(CodCargoEmpresa, Grado);
        }

        /// <summary>
        /// Unlike insert and update, removing a vinculación limit does not check whether the
        /// vinculación is active.
        /// </summary>
        public void Eliminar(decimal NumVinculacion)
        {
            bdCompensatorioHoras.Eliminar(NumVinculacion);
        }

        public IDbCommand CargarFiltro(int TipoLimite, object CodCargoEmpresa, object Grado, object LimiteHoras, object NumVinculacion, object CodEmpleado)
        {
            // TipoLimite 1 filters position and grade limits and 2 filters vinculación limits; any
            // other value throws ApplicationException.
            switch (TipoLimite)
            {
                case 1:
                    return bdCompensatorioHoras.CargarFiltro(CodCargoEmpresa, Grado, LimiteHoras);
                case 2:
                    return bdCompensatorioHoras.CargarFiltroVin(CodEmpleado, NumVinculacion, LimiteHoras);
                default: throw new ApplicationException("Tipo de Limite Invalido");
            }
        }
    }
}
