/*
 * Adds the transfer sets to the partial PEPrestacionContexto: the transfer record, its states,
 * process steps and types, and its document and criterion tables, in the same layout as the bond
 * sets. The using alias makes TDocumentoXTraslado_MPE resolve to the EvbeLio.PE.Modelo class even
 * though FendaNo.Modelo.PE is imported as well.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using LinqKit;

using EVROLIN.HG.BD.Contexto;

using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;
using TDocumentoXTraslado_MPE = EvbeLio.PE.Modelo.TDocumentoXTraslado_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    public partial class PEPrestacionContexto : HGContextoBase
    {
        public DbSet<PrestacionTraslado_MPE> PrestacionTraslado_MPE { get; set; }

        public DbSet<EstadoPrestacionTraslado_MPE> EstadoPrestacionTraslado_MPE { get; set; }

        public DbSet<ProcesoPasoTraslado_MPE> ProcesoPasoTraslado_MPE { get; set; }

        public DbSet<ProcesoPrestacionTraslado_MPE> ProcesoPrestacionTraslado_MPE { get; set; }

        /// <summary>
        /// Property ends in _TPE and type in _MPE, matching the bond sets. Queries use the property
        /// name.
        /// </summary>
        public DbSet<TipoPrestacionTraslado_MPE> TipoPrestacionTraslado_TPE { get; set; }

        /// <summary>
        /// Same naming split as the set above.
        /// </summary>
        public DbSet<TipoTramiteTraslado_MPE> TipoTramiteTraslado_TPE { get; set; }

        /// <summary>
        /// The element type comes from the using alias above, so this set maps the
        /// EvbeLio.PE.Modelo class rather than any same-named type in FendaNo.Modelo.PE.
        /// </summary>
        public DbSet<TDocumentoXTraslado_MPE> TDocumentoXTraslado_MPE { get; set; }

        public DbSet<CriterioDocTraslado_MPE> CriterioDocTraslado_MPE { get; set; }

        public DbSet<TrasladoDocumento_MPE> TrasladoDocumento_MPE { get; set; }

        public DbSet<TrasladoDocCriterio_MPE> TrasladoDocCriterio_MPE { get; set; }

    }
}
