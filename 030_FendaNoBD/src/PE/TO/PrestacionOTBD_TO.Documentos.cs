/*
 * Reports whether a prestación has every mandatory document its configuration requires, by looking
 * in the database for mandatory document types that have no matching submitted document.
 */
using Dapper;
using FendaNo.Modelo;
using FendaNo.Comun;
using System.Data.Common;
using System.Data.SqlClient;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using System.Collections.Concurrent;
using System.Data.SqlTypes;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionOTBD_TO : BaseBD
    {
        /// <summary>
        /// Returns true when no mandatory document is missing, and also when codPrestacion matches
        /// no prestación row. A null tipo prestación or trámite falls back to the prestación's own
        /// value. A null parent type skips that filter.
        /// </summary>
        public bool ValidarDocumentos(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            // A left join marks unsubmitted types with a null PT. For example, if types 5 and 7
            // are mandatory and only 5 was submitted, type 7 survives both Where filters, Any is
            // true, and the method returns false.
            return !_peContexto.PrestacionOTConfigDoc_MPE
                .Join(_contexto.TipoDocumentoPre_MPE, TT => TT.CODTIPODOCUMENTOPRE, TD => TD.CODTIPODOCUMENTOPRE,
                (TT, TD) => new { TT, TD })
                .Join(_peContexto.PrestacionOT_VPE, x => codPrestacion, PP => PP.CODPRESTACION,
                (x, PP) => new { x.TT, x.TD, PP })
                .GroupJoin(_peContexto.PrestacionDocOT_MPE, x => new { x.TT.CODTIPODOCUMENTOPRE, x.PP.CODPRESTACION }, PD => new { PD.CODTIPODOCUMENTOPRE, PD.CODPRESTACION },
                 (x, PD) => new { x.TT, x.TD, x.PP, PD })
                .SelectMany(x => x.PD.DefaultIfEmpty(), (x, PT) => new { x.TT, x.TD, x.PP, PT })
                .Join(_peContexto.TipoPrestacionOT_MPE, x => x.PP.CODTIPOPRESTACION, TP => TP.CODTIPOPRESTACION,
                (x, TP) => new { x.TT, x.TD, x.PP, x.PT, TP })
                .Where(x => (!codTipoPrestacionPadre.HasValue || x.TT.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre.Value) && x.TT.CODTIPOPRESTACION == (codTipoPrestacion ?? x.PP.CODTIPOPRESTACION) && x.TT.CODTIPOTRAMITE == (codTipoTramite ?? x.PP.CODTIPOTRAMITE) && x.TT.ESOBLIGATORIO == "S")
                .Where(x => x.PT == null || x.PT.CODPRESTACION == 0)
                .Any();
        }
    }
}
