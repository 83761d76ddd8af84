/*
 * Holds the data objects for employee evaluations and a process class that deletes one evaluation
 * record. AsignacionEmpleado is filled from a DataRow, and when an acting position or acting
 * dependency is present it is chosen over the regular one. The Calificacion classes nest: each
 * group holds a list of types, and each type holds a list of attributes. The parameter classes
 * expose public fields and keep a parameterless constructor. EvaluacionEmpleadoAdministrativoPrc
 * builds an EvaluacionEmpleado2BD on the Motor it receives, releases it in Dispose, and deletes
 * records through a second instance.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// All seven members, Grado included, are strings, so codes are kept as text with no numeric
    /// conversion.
    /// </summary>
    public class DetalleCambio
    {
        public string CodJefeInmediato { get; set; }
        public string CodEvaluador { get; set; }
        public string CodDependenciaEncargo { get; set; }
        public string CodDependencia { get; set; }
        public string CodEncargo { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string Grado { get; set; }
    }

    public class AsignacionEmpleado
    {
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; } 
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string CodEncargo { get; set; }
        public string CodCargoEmpresaFinal { get; set; }
        public string CodDependencia { get; set; }
        public string CodDependenciaEncargo { get; set; }
        public string CodDependenciaFinal { get; set; }
        public decimal CodCiudadUbicacionLaboral { get; set; }
        public decimal DiasEvaluados { get; set; }
        public decimal CodJefe { get; set; }
        public string CargoJefe { get; set; }
        public string DependenciaJefe { get; set; }
        public int Nivel { get; set; }

        /// <summary>
        /// Copies one row into this object, and afterwards resolves the final position and
        /// dependency from the regular and acting values.
        /// </summary>
        public void Cargar(System.Data.DataRow dr, bool cargarFechaIni)
        {
            // These are unboxing casts, so the column must hold a decimal. An int or DBNull value
            // throws InvalidCastException instead of being converted.
            NumVinculacion = (decimal)dr["numvinculacion"];
            VinculacionDet = (decimal)dr["vinculaciondet"];
            // When cargarFechaIni is false, FechaIni keeps its earlier value, which is
            // DateTime.MinValue on a new object.
            if (cargarFechaIni)
                FechaIni = (DateTime)dr["fechaini"];
            FechaFin = (DateTime)dr["fechafin"];
            CodCargoEmpresa = dr["codcargoempresa"].ToString();
            // A null codencargo leaves CodEncargo unchanged rather than clearing it.
            if (!dr.IsNull("codencargo"))
                CodEncargo = dr["codencargo"].ToString();
            // For example, codencargo "E1" with codcargoempresa "C7" gives "E1". If codencargo is
            // null, empty or whitespace, the result is "C7".
            CodCargoEmpresaFinal = string.IsNullOrWhiteSpace(CodEncargo) ? CodCargoEmpresa : CodEncargo;
            CodDependencia = dr["coddependencia"].ToString();
            if (!dr.IsNull("coddependenciaencargo"))
                CodDependenciaEncargo = dr["coddependenciaencargo"].ToString();
            // Uses the same rule as the position: a non-blank acting dependency wins, and
            // otherwise the regular one is used.
            CodDependenciaFinal = string.IsNullOrWhiteSpace(CodDependenciaEncargo) ? CodDependencia : CodDependenciaEncargo;
            CodCiudadUbicacionLaboral = (decimal)dr["codciudadubicacionlaboral"];
        }
    }

    /// <summary>
    /// Pairs an employee's current assignment with a final assignment, together with a closing date
    /// and a reason code.
    /// </summary>
    public class AsignacionEmpleadoProcesada
    {
        public decimal CodEmpleado { get; set; }
        public DateTime FechaCierre { get; set; }
        public int CodEvaluacionMotivo { get; set; }
        public AsignacionEmpleado AsignacionEmpleadoActual { get; set; }
        public AsignacionEmpleado AsignacionEmpleadoFinal { get; set; }
    }
    
    /// <summary>
    /// Links a position, dependency and date to a boss code and that boss's position and
    /// dependency.
    /// </summary>
    public class CacheResponsable
    {
        public string CodCargoEmpresa { get; set; }
        public string CodDependencia { get; set; }
        public DateTime Fecha { get; set; }
        public decimal CodJefe { get; set; }
        public string CodCargoJefe { get; set; }
        public string CodDependenciaJefe { get; set; }
    }
    /// <summary>
    /// Marked for runtime serialization, so it can be serialized as a whole object.
    /// </summary>
    [Serializable]
    public class EmpleadoActualizacion
    {
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
    }
    
    /// <summary>
    /// The public fields and the parameterless constructor let code that needs a default
    /// constructor create the object first and fill it afterwards. ListaEmpleados carries several
    /// employees in a single string.
    /// </summary>
    public class ParamActualizacion
    {
        public decimal CodEvaluacion;
        public string ListaEmpleados;

        public ParamActualizacion() { }

        public ParamActualizacion(decimal codEvaluacion, string listaEmpleados)
        {
            CodEvaluacion = codEvaluacion;
            ListaEmpleados = listaEmpleados;
        }
    }

    public class ParamActualizacionEvaluador
    {
        public decimal CodEvaluacion;
        public string CodDependencia;
        public decimal CodEvaluador;
        public decimal CodMotivoCambio;
        public DateTime FechaCambio;

        public ParamActualizacionEvaluador() { }

        public ParamActualizacionEvaluador(decimal codEvaluacion, string codDependencia, decimal codEvaluador, decimal codMotivoCambio, DateTime fechaCambio)
        {
            CodEvaluacion = codEvaluacion;
            CodDependencia = codDependencia;
            CodEvaluador = codEvaluador;
            CodMotivoCambio = codMotivoCambio;
            FechaCambio = fechaCambio;
        }
    }

    /// <summary>
    /// Top level of the rating tree. Types and attributes repeat the parent codes, so a flat list
    /// can be matched back to its group or type.
    /// </summary>
    public class CalificacionAtributoGrupo
    {
        public decimal CodAtributoGrupo { get; set; }
        public string AtributoGrupo { get; set; }
        public decimal LimiteSuperior { get; set; }
        public decimal Calificacion { get; set; }
        public bool Existe { get; set; }
        public List<CalificacionAtributoTipo> CalificacionAtributoTipoLista { get; set; }
    }

    public class CalificacionAtributoTipo
    {
        public decimal CodAtributoTipo { get; set; }
        public string AtributoTipo { get; set; }
        public decimal CodAtributoGrupo { get; set; }
        public decimal Porcentaje { get; set; }
        public decimal Promedio { get; set; }
        public decimal Ponderacion { get; set; }
        public bool Existe { get; set; }
        public List<CalificacionAtributo> CalificacionAtributoLista { get; set; }
    }

    public class CalificacionAtributo
    {
        public decimal CodAtributo { get; set; }
        public string Atributo { get; set; }
        public decimal CodAtributoTipo { get; set; }
        public decimal CodAtributoGrupo { get; set; }
        public bool AplicaContribucion { get; set; }
        public decimal Puntaje { get; set; }
        public string Contribucion { get; set; }
        public string Criterios { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// Nullable, so a missing plan date stays null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? FechaElaboracionPlan { get; set; }
        public string AccionesMejoramiento { get; set; }
        public bool AplicaCalificacion { get; set; }
    }

    public class CalificacionFinal
    {
        public decimal Calificacion { get; set; }
        public decimal CodEvaluacionValoracion { get; set; }
        public bool Existe { get; set; }
    }

    public class ElementoTextoValor
    {
        public string Texto { get; set; }
        public string Valor { get; set; }
    }

    /// <summary>
    /// A flat row that mixes values at attribute, type and final-rating level. Contribucion,
    /// Criterios and Observaciones are typed object, so they can hold a string or a database null.
    /// </summary>
    public class ActualizacionDocentesAnual
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodAtributo { get; set; }
        public decimal CodAtributoTipo { get; set; }
        public decimal CodAtributoGrupo { get; set; }
        public decimal PorcentajeAtributoTipo { get; set; }
        public decimal PuntajeAtributo { get; set; }
        public decimal PromedioAtributoTipo { get; set; }
        public decimal PonderacionAtributoTipo { get; set; }
        public decimal CalificacionFuncionales { get; set; }
        public decimal CalificacionComportamentales { get; set; }
        public decimal CalificacionFinal { get; set; }
        public decimal CodValoracion { get; set; }
        public object Contribucion { get; set; }
        public object Criterios { get; set; }
        public object Observaciones { get; set; }
    }

    public class EvaluacionEmpleadoAdministrativoPrc : BasePrc
    {
        /// <summary>
        /// Owned by this instance: it is created in the constructor and released in Dispose.
        /// </summary>
        EvaluacionEmpleado2BD bdEvaluacionEmpleado;

        public EvaluacionEmpleadoAdministrativoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdEvaluacionEmpleado = new EvaluacionEmpleado2BD(MotorBD);
        }

        /// <summary>
        /// Libera los recursos utilizados.
        /// </summary>
        /// <param name="disposing">Indica si se deben liberar los recursos administrados.</param>
        protected override void Dispose(bool disposing)
        {
            // Only a call with disposing set to true disposes the database object. In both cases
            // the reference is cleared and the base class is disposed last.
            if (disposing)
            {
                bdEvaluacionEmpleado.Dispose();
            }
            bdEvaluacionEmpleado = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Funcion que Elimina la Evaluacion del Empleado
        /// </summary>
        public void Eliminar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            // Builds a separate EvaluacionEmpleado2BD on the same Motor instead of reusing the
            // field.
            var bd = new EvaluacionEmpleado2BD(this.Motor);

            // The three values are passed to Borrar unchanged, with no checks here.
            bd.Borrar(CodEvaluacion, CodEmpleado, Secuencia);
        }
    }
}
