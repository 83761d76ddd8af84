using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Modelo para realizar la eliminación de un candidato asignado del proceso de calculo de cesantias
    /// </summary>
    public class EliminarAsignadoRequest
    {
        /// <summary>
        /// Código de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Código del asignado que se eliminará
        /// </summary>
        public decimal CodAsignado { get; set; }
    }

    /// <summary>
    /// Modelo para obtener la lista de vinculaciones de un empleado
    /// </summary>
    public class CargarVinculacionListaRequest
    {
        /// <summary>
        /// Código del empleado que se quiere obtener la lista de vínculaciones.
        /// </summary>
        public decimal CodEmpleado { get; set; }

        /// <summary>
        /// Código de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Descripción de la entidad del proceso
        /// </summary>
        public string Entidad { get; set; }

        /// <summary>
        /// Listado de entidades a considerar al obtener las vínculaciones.
        /// </summary>
        public List<decimal> ListaEntidades { get; set; }
    }

    /// <summary>
    /// Modelo para obtener la información a presentar en la página principal del proceso de liquidación
    /// </summary>
    public class CargarInformacionParaFiltrarRequest
    {
        /// <summary>
        /// Identificador de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Modelo para filtrar la información en la pantalla principal
        /// </summary>
        public ConsultarViewModel ModeloFiltro { get; set; }
    }

    /// <summary>
    /// Modelo para obtener la información para asignar candidatos
    /// </summary>
    public class CargarInformacionParaAsignarRequest
    {
        /// <summary>
        /// Código de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Fecha en la que se inicia el cálculo de cesantias
        /// </summary>
        public DateTime Fecha { get; set; }
    }

    /// <summary>
    /// Modelo para agregar un empleado como candidato de un cálculo de cesantias
    /// </summary>
    public class AgregarCandidatoRequest
    {
        /// <summary>
        /// Lista de asignados que se agregarán
        /// </summary>
        public List<AsignadoIntCesantias_MFM> Lista { get; set; }

        /// <summary>
        /// Consecutivo del asignado que se agregó
        /// </summary>
        public decimal Consecutivo { get; set; }

        /// <summary>
        /// Fecha en la que inicia el cálculo de cesantias
        /// </summary>
        public DateTime Fecha { get; set; }

        /// <summary>
        /// Código de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Código del proceso de cálculo de cesantias
        /// </summary>
        public Int64 CodProceso { get; set; }

    }

    /// <summary>
    /// Periodo is an int here, whereas other models hold the period as a decimal, so convert when
    /// passing it between them.
    /// </summary>
    public class SeleccionarCesantiasRequest
    {
        public decimal CodEmpleado { get; set; }
        public int Periodo { get; set; }
    }

    /// <summary>
    /// Modelo para revertir un candidato agregado al proceso de cálculo de cesantias
    /// </summary>
    public class RevertirCandidatoRequest
    {
        /// <summary>
        /// Código de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Fecha en la que se ejecutará la confirmación del cálculo
        /// </summary>
        public DateTime Fecha { get; set; }

        /// <summary>
        /// Código del proceso de cálculo de cesantias
        /// </summary>
        public Int64 CodProceso { get; set; }
    }

    /// <summary>
    /// Carries the same members as RevertirCandidatoRequest.
    /// </summary>
    public class ConfirmarCandidatoRequest
    {
        /// <summary>
        /// Código de la entidad del proceso
        /// </summary>
        public decimal CodEntidad { get; set; }

        /// <summary>
        /// Fecha en la que se ejecutará la confirmación del cálculo
        /// </summary>
        public DateTime Fecha { get; set; }

        /// <summary>
        /// Código del proceso de cálculo de cesantias
        /// </summary>
        public Int64 CodProceso { get; set; }
    }

    /// <summary>
    /// Modelo para obtener el resultado del calculo del saldo de intereses de cesantias
    /// </summary>
    public class CalcularSaldo_M
    {
        /// <summary>
        /// Valor final del saldo con intereses
        /// </summary>
        public decimal SaldoFinal { get; set; }

        /// <summary>
        /// Valor del interes por cesantias
        /// </summary>
        public decimal ValorInteres { get; set; }

        /// <summary>
        /// Valor de la DTF
        /// </summary>
        public decimal DTF { get; set; }

        /// <summary>
        /// Valores descontados por embargos
        /// </summary>
        public decimal ValorDescuentoEmbargo { get; set; }
    }

    /// <summary>
    /// Información de las cesantias reportadas por una entidad.
    /// </summary>
    public class ValoresCesantias_M
    {
        /// <summary>
        /// Wraps a report from another model and starts null until assigned.
        /// </summary>
        public ValoresCesantias_MPE ValoresCesantias { get; set; }

        /// <summary>
        /// Descripción de la entidad asociada a un reporte de cesantias
        /// </summary>
        public string Entidad { get; set; }

        /// <summary>
        /// Defaults to false when unset.
        /// </summary>
        public bool Prescribe { get; set; }
    }

    /// <summary>
    /// Modelo para guardar los intereses de cesantias FNA
    /// </summary>
    public class ValoresInteresesFNA_M
    {
        /// <summary>
        /// Periodo is a decimal here. Only PrestacionAnticipo is nullable, so the other amounts
        /// read 0 when unset.
        /// </summary>
        public decimal Periodo { get; set; }
        public decimal ValorFNA { get; set; }
        public decimal ValorInteres { get; set; }
        public decimal AnticipoPeriodo { get; set; }
        public decimal? PrestacionAnticipo { get; set; }
    }

    /// <summary>
    /// Información para las columnas adicionales cuando transcurre el Fondo Nacional del Ahorro durante el calculo de cesantias.
    /// </summary>
    public class ValoresInteresesFNAVM
    {
        /// <summary>
        /// Lista con los valores para cada periodo de las columnas adicionales.
        /// </summary>
        public List<ValoresInteresesFNA_M> ListaValoresIntereses { get; set; }

        /// <summary>
        /// Suma de los valores de un calculo de cesantias FNA
        /// </summary>
        public decimal? ValoresReportadosFNA { get; set; }

        /// <summary>
        /// Suma de los anticipos de un calculo de cesantias FNA
        /// </summary>
        public decimal? AnticiposFNA { get; set; }

        /// <summary>
        /// Suma de los valores reportados por el Fondo Nacional del Ahorro y anticipos.
        /// </summary>
        public decimal? SaldoTotalFNA { get; set; }
    }

    /// <summary>
    /// Información de los embargos para adicionarla al proceso de cesantias.
    /// </summary>
    public class InformacionEmbargos
    {
        /// <summary>
        /// Every part starts null, so code reading one must check it first.
        /// </summary>
        public Embargo_MFM Embargo { get; set; }
        public NovPeriodica_MFM Novedad { get; set; }
        /// <summary>
        /// The type is plain text, while the subtype is a full object.
        /// </summary>
        public string TipoEmbargo { get; set; }
        public EmbargoSubTipo_MFM SubtipoEmbargo { get; set; }
        public EmbargoAplica_MFM EmbargoAplica { get; set; }
        public Terceros_MFM Juzgado { get; set; }
    }

    /// <summary>
    /// Modelo para el guardado del embargo cuando interviene en el proceso de cesantias
    /// </summary>
    public class NovEmbargoIntCesantias_M
    {
        /// <summary>
        /// Groups the records kept together for a garnishment, and each one starts null.
        /// </summary>
        public NovPeriodica_MFM NovPeriodica { get; set; }
        public Embargo_MFM Embargo { get; set; }
        public DescuentoEmbargoIntCesantia_MFM DescuentosEmbargos { get; set; }
    }

    /// <summary>
    /// Entidades has no initializer and is null until assigned.
    /// </summary>
    public class InfoEmpleadosMultiEntidad
    {
        /// <summary>
        /// Datos del empleado seleccionado
        /// </summary>
        public Empleado_MPP Empleado { get; set; }

        /// <summary>
        /// Lista de códigos de las entidades del empleado.
        /// </summary>
        public List<decimal> Entidades { get; set; }
    }
}
