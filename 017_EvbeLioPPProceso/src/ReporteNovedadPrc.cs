/*
 * Implements the business rules for novelty reports on top of data-access classes, mostly
 * ReporteNovedadBD. Each method opens a short-lived data object on the shared Motor inside a using
 * block, passes the call through and disposes it before returning. Deletion and confirmation run
 * their checks first: Eliminar refuses reports that have detail rows, and ConfirmarReporte refuses
 * when fewer employees are registered than expected. ValidarPeriodoActual creates the report for a
 * period and responsible when none exists. ObtenerCodReporteNovedad then reads that report's code,
 * so the two are called in that order.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Process class whose Motor, inherited from BasePrc, is the connection engine handed to every
    /// data object and nested process object created here.
    /// </summary>
    public class ReporteNovedadPrc : BasePrc
    {
        /// <summary>
        /// Passes the engine to the base so that Motor is set before any method opens a data object
        /// with it.
        /// </summary>
        public ReporteNovedadPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Returns the list produced by ReporteNovedadBD.Filtro for the given filter; the data
        /// object is disposed before the list is returned.
        /// </summary>
        public List<ReporteNovedad_MPP> Filtrar(ReporteNovedadFiltro Modelo)
        {
            List<ReporteNovedad_MPP> Lista = null;
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                Lista = ClaseBD.Filtro(Modelo);
            }
            return Lista;
        }

        public ReporteNovedadFiltro Seleccionar(ReporteNovedadFiltro Modelo)
        {
            ReporteNovedadFiltro Resultado = null;
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                Resultado = ClaseBD.Seleccionar(Modelo);
            }
            return Resultado;
        }

        /// <summary>
        /// ValidarInsertar runs before the data object is opened, so an exception from it stops the
        /// insert before any database work.
        /// </summary>
        public void Insertar(ReporteNovedad_MPP Model)
        {
            ValidarInsertar(Model);
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                ClaseBD.Insertar(Model);
            }
        }

        /// <summary>
        /// Applies the same validation as Insertar, then returns the instance it received rather
        /// than a re-read copy.
        /// </summary>
        public ReporteNovedad_MPP Actualizar(ReporteNovedad_MPP Modelo)
        {
            ValidarInsertar(Modelo);
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                ClaseBD.Actualizar(Modelo);
            }
            return Modelo;
        }


        /// <summary>
        /// Checks for detail rows first; if any exist an ApplicationException is thrown and nothing
        /// is read or deleted. It then re-reads the report, returning false when it is not found
        /// and true after deleting it.
        /// </summary>
        public Boolean Eliminar(ReporteNovedadFiltro Modelo)
        {
            ValidarEliminar((decimal)Modelo.CodReporteNovedad);
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                Modelo = ClaseBD.Seleccionar(Modelo);
                if (Modelo == null)
                    return false;
                // Only the key is set, because deletion is identified by CODREPORTENOVEDAD alone.
                ClaseBD.Eliminar(new ReporteNovedad_MPP { CODREPORTENOVEDAD = (decimal)Modelo.CodReporteNovedad });
                return true;
            }
        }

        /// <summary>
        /// Returns the dependency code only for employees who hold the configured cargo or lead a
        /// work team, and otherwise an empty string. Because || short-circuits, the team-lead query
        /// runs only when the cargo check is false.
        /// </summary>
        public String ObtenerDependenciaRector(decimal CodEmpleado)
        {
            if (ValidarCargoReporteNovedad(CodEmpleado.ToString()) || EsJefeEquipoTrabajo(CodEmpleado.ToString()))
            {
                using (var ClaseBD = new ProgramacionHorasBD(Motor))
                {

                    return ClaseBD.ObtenerCodDependenciaRector(CodEmpleado);
                }
            }
            else
            {
                return string.Empty;
            }

        }
        /// <summary>
        /// When the data layer finds nothing, the incoming filter is returned unchanged, so callers
        /// get back their own object instead of null.
        /// </summary>
        public EmpleadoVinculacionDetFiltro SeleccionarEmpleado(EmpleadoVinculacionDetFiltro Modelo)
        {
            EmpleadoVinculacionDetFiltro Resultado = null;
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                Resultado = ClaseBD.SeleccionarEmpleado(Modelo);
            }
            if (Resultado == null) return Modelo;
            else return Resultado;
        }
        /// <summary>
        /// Counts detail rows of the report; any count above zero throws, and zero lets deletion
        /// proceed.
        /// </summary>
        public void ValidarEliminar(decimal CodReporteNovedad)
        {
            decimal dcodReporteNovedad;
            dcodReporteNovedad = 0;
            using (var ClaseBD = new ReporteNovedadDetBD(Motor))
            {

                dcodReporteNovedad = ClaseBD.CountDetallesReporte(CodReporteNovedad);
            }
            if (dcodReporteNovedad > 0)
                throw new ApplicationException("No se puede eliminar el registro, tiene datos relacionados.");
        }
        /// <summary>
        /// Shared validation hook called by Insertar and Actualizar before they write; an exception
        /// thrown here aborts the write.
        /// </summary>
        public void ValidarInsertar(ReporteNovedad_MPP ModeloGeneral)
        {
        }
        /// <summary>
        /// Valida que un empleado tenga el cargo configurado para reportar novedades
        /// </summary>
        public Boolean ValidarCargoReporteNovedad(String sCodEmpleado)
        {
            // The configured cargo is read with "0" as the fallback argument, and the value is
            // passed as-is to the data-layer check.
            var cargo = Motor.LeerConfiguracion(6476, "0");
            bool Resultado = false;
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                Resultado = ClaseBD.ValidarCargoReporteNovedad(sCodEmpleado, cargo);
            }
            return Resultado;
        }
        /// <summary>
        /// Valida si un empleado es jefe de un equipo de trabajo
        /// </summary>
        public Boolean EsJefeEquipoTrabajo(String sCodEmpleado)
        {
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                return ClaseBD.ConsultaEsJefeEqupoTrabajo(sCodEmpleado);
            }
        }
        public System.Data.DataTable ObtenerCronogramaReporteNovedad()
        {
            using (ReporteNovedadBD ClaseBD = new ReporteNovedadBD(Motor))
                return ClaseBD.ObtenerCronogramaReporteNovedad();
        }
        public List<NovedadesPermitidas> CargarListaNovedades(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            List<NovedadesPermitidas> Resultado = null;
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                Resultado = ClaseBD.ObtenerListaNovedades();
            }
            if (agregarItemTodo || agregarItemSeleccionar)
                Resultado.Insert(0, new NovedadesPermitidas
                {
                    Codigo = null,
                    Descripcion = !agregarItemTodo ? "(seleccionar)" : "(todo)",
                    Tipo = ""
                });
            return Resultado;
        }

        /// <summary>
        /// Makes sure a report exists for the period and responsible employee, creating one when
        /// Filtrar finds none. A second call with the same values finds the row and inserts
        /// nothing.
        /// </summary>
        public void ValidarPeriodoActual(ReporteNovedadDetFiltro Modelo)
        {
            List<ReporteNovedad_MPP> Lista = new List<ReporteNovedad_MPP>();

            using (var ObjetoPrc = new ReporteNovedadPrc(Motor))
            {
                Lista = ObjetoPrc.Filtrar(new ReporteNovedadFiltro
                {
                    Periodo = Modelo.Periodo,
                    CodEmpleadoResponsable = Modelo.CodEmpleadoResponsable
                });
                if (Lista.Count() == 0)//si no existe reporte se crea      
                {
                    // The new key is the next value of the REPORTENOVEDAD_TPP sequence, converted
                    // to decimal before the insert.
                    var secuencia = Convert.ToDecimal( Motor.ValorSecuencia("REPORTENOVEDAD_TPP"));

                    // The new report is created with today's date, state "P", and a title made by
                    // appending the period to a fixed text.
                    ObjetoPrc.Insertar(new ReporteNovedad_MPP
                    {
                        CODREPORTENOVEDAD = secuencia,
                        REPORTENOVEDAD = "Reporte novedades de planta periodo " + Modelo.Periodo,
                        PERIODO = Modelo.Periodo,
                        FECHACREACION = System.DateTime.Today,
                        CODEMPLEADORESPONSABLE = Modelo.CodEmpleadoResponsable,
                        CODDEPENDENCIA = Modelo.CodDependenciaResponsable,
                        CODESTADOREPNOV = "P"
                    });
                }
            }
        }

        /// <summary>
        /// Needs at least one matching report, which ValidarPeriodoActual provides when run first
        /// with the same period and responsible. With none, FirstOrDefault yields null and reading
        /// its code throws.
        /// </summary>
        public decimal ObtenerCodReporteNovedad(ReporteNovedadDetFiltro Modelo)
        {
            List<ReporteNovedad_MPP> Lista = new List<ReporteNovedad_MPP>();
            Lista = Filtrar(new ReporteNovedadFiltro
            {
                Periodo = Modelo.Periodo,
                CodEmpleadoResponsable = Modelo.CodEmpleadoResponsable
            });

            return Lista.FirstOrDefault().CODREPORTENOVEDAD;
        }

        /// <summary>
        /// Both counts use the report, dependency and responsible, but only the total also receives
        /// EsSupervisor. For example, total 12 with 10 registered throws; 12 with 12, or more
        /// registered than the total, lets confirmation continue.
        /// </summary>
        public void ConfirmarReporte(ReporteNovedadFiltro Modelo)
        {
            using (var ClaseDetPrc = new ReporteNovedadDetPrc(Motor))
            {
                decimal empleadosTotal = ClaseDetPrc.CountEmpleadosTotal(new ReporteNovedadDetFiltro
                {
                    CodReporteNovedad = Modelo.CodReporteNovedad,
                    CodDependenciaResponsable = Modelo.CodDependenciaResponsable,
                    CodEmpleadoResponsable = Modelo.CodEmpleadoResponsable,
                    EsSupervisor = Modelo.EsSupervisor
                });
                decimal empledosRegistrados = ClaseDetPrc.CountEmpleadosRegistrados(new ReporteNovedadDetFiltro
                {
                    CodReporteNovedad = Modelo.CodReporteNovedad,
                    CodDependenciaResponsable = Modelo.CodDependenciaResponsable,
                    CodEmpleadoResponsable = Modelo.CodEmpleadoResponsable
                });
                if (empledosRegistrados < empleadosTotal)
                    throw new ApplicationException("Aún quedan personas pendientes por reportar.");
            }

            // Reached only after the count check passes, so the data layer confirms only fully
            // reported reports.
            using (var ClaseBD = new ReporteNovedadBD(Motor))
            {
                ClaseBD.ConfirmarReporte(Modelo);
            }
        }
        /// <summary>
        /// Returns the employee's absences between FechaIni and FechaFin, as loaded by the data
        /// layer.
        /// </summary>
        public List<AusenciaReNo_VPP> ObtenerAusenciasEmpleado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            List<AusenciaReNo_VPP> resultado;
            using (ReporteNovedadBD ClaseBD = new ReporteNovedadBD(Motor))
            {
                resultado = ClaseBD.ObtenerAusenciasEmpleado(CodEmpleado, FechaIni, FechaFin);
            }
            return resultado;
        }

        /// <summary>
        /// Returns the data layer's string result for the employee against the responsible and
        /// dependency; EsSupervisor defaults to false when omitted.
        /// </summary>
        public String ValidarEmpleado(decimal CodEmpleado, String CodDependenciaResponsable, decimal CodEmpleadoResponsable, Boolean  EsSupervisor = false)
        {
            using (ReporteNovedadBD ClaseBD = new ReporteNovedadBD(Motor))
            {
                return ClaseBD.ValidaEmpleado(CodEmpleado, CodDependenciaResponsable, CodEmpleadoResponsable, EsSupervisor);
            }
        }


        /// <summary>
        /// Returns the employee's labour situations between the two dates, as loaded by the data
        /// layer.
        /// </summary>
        public List<SituacionLaboralReNo_VPP> ObtenerSituacionesLaboralesEmpleado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            List<SituacionLaboralReNo_VPP> resultado;
            using (ReporteNovedadBD ClaseBD = new ReporteNovedadBD(Motor))
            {
                resultado = ClaseBD.ObtenerSituacionesLaboralesEmpleado(CodEmpleado, FechaIni, FechaFin);
            }
            return resultado;
        }
        
        /// <summary>
        /// Returns the vacations the employee took between the two dates, as loaded by the data
        /// layer.
        /// </summary>
        public List<VacacionesTomadasReNo_VPP> ObtenerVacacionesEmpleado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            List<VacacionesTomadasReNo_VPP> resultado;
            using (ReporteNovedadBD ClaseBD = new ReporteNovedadBD(Motor))
            {
                resultado = ClaseBD.ObtenerVacacionesEmpleado(CodEmpleado, FechaIni, FechaFin);
            }
            return resultado;
        }

        
    }
}
