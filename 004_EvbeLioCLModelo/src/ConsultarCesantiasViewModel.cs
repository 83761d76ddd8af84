using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using Anticipo = FendaNo.Modelo.PE.Anticipo;
// Clase para manejar la consulta en cesantías y omitir el uso de DataTable
namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// All amounts are nullable, so null means no value was set, which is distinct from 0.
    /// </summary>
    public class ConsultarCesantiasViewModel
    {
        /// <summary>
        /// Codigo de la entidad.
        /// </summary>
        public Decimal CodEntidad { get; set; }

        /// <summary>
        /// Codigo del asignado.
        /// </summary>
        public Decimal CodAsignado { get; set; }

        /// <summary>
        /// Identificador del empleado.
        /// </summary>
        public Decimal CodEmpleado { get; set; }

        /// <summary>
        /// Descripción del empleado.
        /// </summary>
        public string Empleado { get; set; }

        /// <summary>
        /// El saldo de cesantías antes de realizar el calculo de los intereses
        /// </summary>
        public decimal? Saldo { get; set; }

        /// <summary>
        /// Valor del saldo de cesantías después de realizar el calculo de los intereses
        /// </summary>
        public decimal? SaldoFinal { get; set; }

        /// <summary>
        /// FONDO NACIONAL DEL AHORRO
        /// </summary>
        public decimal? SaldoFNA { get; set; }

        /// <summary>
        /// Valores reportados del calculo de cesantias del Fondo Nacional Del Ahorro
        /// </summary>
        public decimal? ValoresReportadosFNA { get; set; }

        /// <summary>
        /// Valores anticipos del calculo de cesantias del Fondo Nacional Del Ahorro
        /// </summary>
        public decimal? AnticiposFNA { get; set; }

        /// <summary>
        /// Valores total del calculo de cesantias del Fondo Nacional Del Ahorro
        /// </summary>
        public decimal? SaldoTotalFNA { get; set; }

        /// <summary>
        /// Valor de los intereses de cada periodo reportado
        /// </summary>
        public decimal? ValorInteres { get; set; }

        public decimal? ValorDescuentoEmbargo { get; set; }

        /// <summary>
        /// Asignado has no initializer and starts null.
        /// </summary>
        public AsignadoIntCesantias_MFM Asignado { get; set; }

        /// <summary>
        /// These lists start empty rather than null, so they can be iterated or added to without a
        /// null check unless a caller assigns null.
        /// </summary>
        public List<VinculacionIntCesantias> Vinculacion { get; set; } = new List<VinculacionIntCesantias>();

        /// <summary>
        /// Lista de anticipos
        /// </summary>
        public List<Anticipo> Anticipos2 { get; set; } = new List<Anticipo>();

        /// <summary>
        /// This is a single object, not a list, and it starts as a new instance.
        /// </summary>
        public PagoCesantia_M PagosCesantias2 { get; set; } = new PagoCesantia_M();

        /// <summary>
        /// Lista de valores de cesantías reportadas del Fondo Nacional del Ahorro.
        /// </summary>
        public List<ValoresCesantias_M> ValoresCesantiasLista { get; set; } = new List<ValoresCesantias_M>();

        public List<ValoresInteresesFNA_M> ValoresFNA { get; set; } = new List<ValoresInteresesFNA_M>();

        public DateTime? FechaAfiliacionGalbedex { get; set; }
        public DateTime? FechaCortePrestacion { get; set; }

        public decimal? SaldoSumCesantias { get; set; }
        /// <summary>
        /// EmbargosLista has no initializer, so it is null until assigned, unlike the lists above.
        /// </summary>
        public List<InformacionEmbargos> EmbargosLista { get; set; }
        public string RegimenCesantias { get; set; }
    }

}
