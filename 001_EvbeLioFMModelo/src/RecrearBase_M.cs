using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase base para el método para recrear la ruta paralela.
    /// </summary>
    public class RecrearBase_M
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearBase_M"/>.
        /// </summary>
        public RecrearBase_M()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearBase_M"/> copiando los datos de otro modelo.
        /// </summary>
        /// <param name="modeloBase">Modelo del cual se copian los datos.</param>
        public RecrearBase_M(RecrearBase_M modeloBase)
        {
            // Only the ten properties declared on RecrearBase_M are copied. Each derived model
            // therefore receives the shared workflow identity: benefit, type, state, employee,
            // current step and current process. Every property of its own starts at its default.
            // This holds even when the argument is itself a derived instance. Passing a Recrear_M
            // into new CompararDatos_M(modelo) does not carry FechaSolicitud, NumeroRadicado or
            // CodAccion across, and Objeto, Original and Copia stay null until set. A null
            // modeloBase throws NullReferenceException on this first assignment, before anything
            // is copied.
            CodPrestacionEconomica = modeloBase.CodPrestacionEconomica;
            CodTipoPrestacion = modeloBase.CodTipoPrestacion;
            TipoPrestacion = modeloBase.TipoPrestacion;
            // Each code is copied separately from its description field, and nothing here checks
            // that they match. The copy is therefore only as consistent as the source model was.
            CodEstadoPrestacion = modeloBase.CodEstadoPrestacion;
            EstadoPrestacion = modeloBase.EstadoPrestacion;
            CodEmpleado = modeloBase.CodEmpleado;
            Empleado = modeloBase.Empleado;
            CodPasoActual = modeloBase.CodPasoActual;
            PasoActual = modeloBase.PasoActual;
            // A property added to RecrearBase_M reaches the derived models only if it is also
            // assigned here. Otherwise every instance built through a derived copy constructor
            // holds 0 or null for it. The assignments have no side effects, so their order carries
            // no meaning. Decimal values are copied. The string fields refer to the same immutable
            // strings, so reassigning one on the copy never alters the source.
            CodProcesoPrestacionActual = modeloBase.CodProcesoPrestacionActual;
        }

        /// <summary>
        /// Obtiene o establece el código de la prestación económica.
        /// </summary>
        public decimal CodPrestacionEconomica { get; set; }

        /// <summary>
        /// Obtiene o establece el código del tipo de prestación.
        /// </summary>
        public decimal CodTipoPrestacion { get; set; }

        /// <summary>
        /// Obtiene o establece el tipo de prestación.
        /// </summary>
        public string TipoPrestacion { get; set; }

        /// <summary>
        /// Obtiene o establece el código del estado de la prestación.
        /// </summary>
        public decimal CodEstadoPrestacion { get; set; }

        /// <summary>
        /// Obtiene o establece el estado de la prestación.
        /// </summary>
        public string EstadoPrestacion { get; set; }

        /// <summary>
        /// Obtiene o establece el código del empleado.
        /// </summary>
        public string CodEmpleado { get; set; }

        /// <summary>
        /// Obtiene o establece el empleado.
        /// </summary>
        public string Empleado { get; set; }

        /// <summary>
        /// Obtiene o establece el código del paso actual.
        /// </summary>
        public decimal CodPasoActual { get; set; }

        /// <summary>
        /// Obtiene o establece el paso actual.
        /// </summary>
        public string PasoActual { get; set; }

        /// <summary>
        /// Obtiene o establece el código del proceso.
        /// </summary>
        public decimal CodProcesoPrestacionActual { get; set; }
    }

    /// <summary>
    /// Clase para obtener la información para los pasos de recrear la info y histórico.
    /// </summary>
    public class Recrear_M : RecrearBase_M
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="Recrear_M"/>.
        /// </summary>
        public Recrear_M()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="Recrear_M"/> a partir del modelo base.
        /// </summary>
        /// <param name="modeloBase">Modelo del cual se copian los datos.</param>
        public Recrear_M(RecrearBase_M modeloBase) : base(modeloBase)
        {
        }

        /// <summary>
        /// Obtiene o establece la fecha de la solicitud.
        /// </summary>
        public string FechaSolicitud { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha del radicado.
        /// </summary>
        public string FechaRadicado { get; set; }

        /// <summary>
        /// Obtiene o establece el número del radicado.
        /// </summary>
        public string NumeroRadicado { get; set; }

        /// <summary>
        /// Obtiene o establece el código de la acción.
        /// </summary>
        public string CodAccion { get; set; }
    }

    /// <summary>
    /// Clase para comparar los datos de un estado.
    /// </summary>
    public class CompararDatos_M : RecrearBase_M
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="CompararDatos_M"/>.
        /// </summary>
        public CompararDatos_M()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="CompararDatos_M"/> a partir del modelo base.
        /// </summary>
        /// <param name="modeloBase">Modelo del cual se copian los datos.</param>
        public CompararDatos_M(RecrearBase_M modeloBase) : base(modeloBase)
        {
        }

        /// <summary>
        /// Obtiene o establece el objeto.
        /// </summary>
        public string Objeto { get; set; }

        /// <summary>
        /// Obtiene o establece el original.
        /// </summary>
        public List<Dictionary<string, string>> Original { get; set; }

        /// <summary>
        /// Obtiene o establece la copia.
        /// </summary>
        public List<Dictionary<string, string>> Copia { get; set; }
    }

    /// <summary>
    /// Clase para recrear el histórico.
    /// </summary>
    public class RecrearHistoria_M : RecrearBase_M
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearHistoria_M"/>.
        /// </summary>
        public RecrearHistoria_M()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearHistoria_M"/> a partir del modelo base.
        /// </summary>
        /// <param name="modeloBase">Modelo del cual se copian los datos.</param>
        public RecrearHistoria_M(RecrearBase_M modeloBase) : base(modeloBase)
        {
        }
    }

    /// <summary>
    /// Clase para recrear el estado.
    /// </summary>
    public class RecrearEstado_M : RecrearBase_M
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearEstado_M"/>.
        /// </summary>
        public RecrearEstado_M()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearEstado_M"/> a partir del modelo base.
        /// </summary>
        /// <param name="modeloBase">Modelo del cual se copian los datos.</param>
        public RecrearEstado_M(RecrearBase_M modeloBase) : base(modeloBase)
        {
        }

        /// <summary>
        /// Obtiene o establece el código del destino.
        /// </summary>
        public string CodEstadoPrestacionDestino { get; set; }
    }

    /// <summary>
    /// Clase para recrear el proceso.
    /// </summary>
    public class RecrearProceso_M : RecrearBase_M
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearProceso_M"/>.
        /// </summary>
        public RecrearProceso_M()
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="RecrearProceso_M"/> a partir del modelo base.
        /// </summary>
        /// <param name="modeloBase">Modelo del cual se copian los datos.</param>
        public RecrearProceso_M(RecrearBase_M modeloBase) : base(modeloBase)
        {
        }

        /// <summary>
        /// Obtiene o establece el código del estado del paso destino.
        /// </summary>
        public string CodEstadoPasoDestino { get; set; }
    }
}
