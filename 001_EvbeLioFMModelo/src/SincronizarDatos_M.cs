using System;
using System.Collections.Generic;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;
using Factor_MFM = FendaNo.Modelo.FM.Factor_MFM;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la función sincronizar datos.
    /// </summary>
    public class EmbargoNovedadFecha_M
    {
        /// <summary>
        /// Obtiene o establece el código del embargo.
        /// </summary>
        public decimal CodEmbargo { get; set; }

        /// <summary>
        /// Obtiene o establece la fech modificación del embargo.
        /// </summary>
        public DateTime FechaModificacionEmbargo { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha modificación de la novedad.
        /// </summary>
        public DateTime? FechaModificacionNovedad { get; set; }
    }

    /// <summary>
    /// Campos necesarios para la sincronización del embargo y la novedad.
    /// </summary>
    public class EmbargoNovedad_M
    {
        /// <summary>
        /// Obtiene o establece el embargo.
        /// </summary>
        public Embargo_MFM Embargo { get; set; }

        /// <summary>
        /// Obtiene o establece la lista de novedades periódicas.
        /// </summary>
        public List<NovedadVinculacion_M> NovPeriodicaLista { get; set; }

        /// <summary>
        /// Obtiene o establece la aplicación del embargo.
        /// </summary>
        public EmbargoAplica_MFM EmbargoAplica { get; set; }

        /// <summary>
        /// Obtiene o establece la lista de documentos del embargo.
        /// </summary>
        public List<DocumentoEmbargo_MFM> DocumentoEmbargoLista { get; set; }
    }

    /// <summary>
    /// Campos necesarios para la sincronización de la novedad de vinculación y la novedad de vinculación pension.
    /// </summary>
    public class NovedadVinculacion_M
    {
        /// <summary>
        /// Obtiene o establece la novedad periódica.
        /// </summary>
        public NovPeriodica_MFM NovPeriodica { get; set; }

        /// <summary>
        /// Obtiene o establece la lista de novedades de vinculación pension.
        /// </summary>
        public List<NovedadVinculacionPension_MFM> NovedadVinculacionPensionLista { get; set; }
    }
    /// <summary>
    /// Datos para ejecutar los procesos.
    /// </summary>
    public class Ejecutar_M
    {
        /// <summary>
        /// Obtiene o establece si se ejecuta la aplicación de embargos.
        /// </summary>
        public bool AplicarEmbargos { get; set; }

        /// <summary>
        /// Obtiene o establece si se ejecuta la aplicación de terceros.
        /// </summary>
        public bool AplicarTerceros { get; set; }

        /// <summary>
        /// Obtiene o establece si se ejecuta la aplicación de factores.
        /// </summary>
        public bool AplicarFactores { get; set; }

        /// <summary>
        /// Obtiene o establece el código del afiliado.
        /// </summary>
        public decimal? CodAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece si han de sincronizarse todos los datos.
        /// </summary>
        public bool SincronizarTodo { get; set; }
    }
    /// <summary>
    /// Datos necesarios para ejecutar la acción para sincronizar los datos.
    /// </summary>
    public class SincronizarDatosRequest_M
    {
        /// <summary>
        /// Obtiene o establece la acción que se desea ejecutar.
        /// </summary>
        public SincronizarDatosAccionEnum Accion { get; set; }

        /// <summary>
        /// Obtiene o establece el código del afiliado.
        /// </summary>
        public decimal? CodAfiliado { get; set; }

        /// <summary>
        /// Obtiene o establece el destino.
        /// </summary>
        public string Destino { get; set; }

        /// <summary>
        /// Obtiene o establece si han de sincronizarse todos los datos dependiendo de la fecha indicada.
        /// </summary>
        public bool SincronizarTodo { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha desde la cual se comparan las novedades y los embargos.
        /// </summary>
        public DateTime Fecha { get; set; }

        /// <summary>
        /// Obtiene o establece si se usa el motor de GALBEDEX externo.
        /// </summary>
        public bool UsarMotorGALBEDEXExterno { get; set; }
    }

    /// <summary>
    /// Datos obtenidos de la ejeución de la sincronización de datos.
    /// </summary>
    public class SincronizarDatosResponse_M
    {
        /// <summary>
        /// Obtiene o establece la lis de embargos y novedades.
        /// </summary>
        public List<EmbargoNovedad_M> EmbargoNovedadLista { get; set; }

        /// <summary>
        /// Obtiene o establece los terceros.
        /// </summary>
        public List<Terceros_MFM> TerceroLista { get; set; }

        /// <summary>
        /// Obtiene o establece los factores.
        /// </summary>
        public List<Factor_MFM> FactorLista { get; set; }
    }
}
