/*
 * Reads and writes the documents, observations and criterion results of a transfer prestación
 * through the shared _contexto, and each write method saves its own changes at once. Documents are
 * keyed by prestación and document type, and criterion results add a criterion code and a phase.
 * Removing a document from a prestación in state 5 also drops its phase 3 and phase 9 criterion
 * rows. New observations get a key one above the current largest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;

using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using TrasladoDocumentoObservacion = EvbeLio.PE.Modelo.TrasladoDocumentoObservacion;

namespace EvbeLio.PE.BD
{
  public partial class TrasladoAportesBD : BaseBD
  {
    /// <summary>
    /// Loads the prestación before the document so that its state can decide whether criterion rows
    /// go too. Nothing happens when no document matches.
    /// </summary>
    public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
    {
      var prestacion = _contexto.PrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
      TrasladoDocumento_MPE documento = BuscarDocumento(codPrestacion, codTipoDocumento);
      if (documento != null)
      {
        _contexto.TrasladoDocumento_MPE.Remove(documento);
        // The document removal is saved on its own, before the criterion rows are looked up and
        // removed in a second save.
        _contexto.SaveChanges();

        // Only in state 5 are the phase 3 and phase 9 criterion rows for this document type
        // removed, and rows of other phases stay.
        if (prestacion.CODESTADOPRESTACIONTRASLADO == 5)
        {
          var result = _contexto.TrasladoDocCriterio_MPE.Where(x =>x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento 
          && (x.FASE == 3 || x.FASE == 9)).ToList();

          if (result.Count > 0 && result != null)
          {
            _contexto.TrasladoDocCriterio_MPE.RemoveRange(result);
            _contexto.SaveChanges();
          }
        }
      }
    }

    public void GuardarDocumento(TrasladoDocumento_MPE modelo)
    {
      _contexto.TrasladoDocumento_MPE.Add(modelo);
      _contexto.SaveChanges();
    }

    public List<TrasladoDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
    {
      // The projection runs in the query, so only the observation fields are read. An empty list
      // comes back when none match.
      var result = _contexto.PrestacionDocObs_MPE
        .Where(o => o.CODPRESTACION == codPrestacion && o.CODTIPODOCUMENTOPRE == codTipoDocumento)
        .Select(o => new TrasladoDocumentoObservacion()
        {
          CodPrestacion = o.CODPRESTACION,
          CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
          Observaciones = o.OBSERVACIONES,
          Fecha = o.FECHA,
          Usuario = o.USUARIO
        });

      return result.ToList();
    }

    /// <summary>
    /// Builds the next observation key from the largest existing one: with keys up to 41 it returns
    /// 42, and with an empty table it returns 1.
    /// </summary>
    private decimal ObtenerConsecutivoObservacion()
    {
      decimal ultima = 0;
      if (_contexto.PrestacionDocObs_MPE.Any()) ultima = _contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);

      return ultima + 1;
    }

    public void InsertarObservaciones(TrasladoDocumentoObservacion modelo)
    {
      // Date and user are set here, so any values the incoming model carries for them are not
      // stored.
      PrestacionDocObs_MPE _modelo = new PrestacionDocObs_MPE
      {
        CODPRESTACIONDOCOBS = ObtenerConsecutivoObservacion(),
        CODPRESTACION = modelo.CodPrestacion,
        CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
        OBSERVACIONES = modelo.Observaciones,
        FECHA = DateTime.Now,
        USUARIO = Motor.Certificado.Usuario
      };

      _contexto.PrestacionDocObs_MPE.Add(_modelo);
      _contexto.SaveChanges();
    }

    /// <summary>
    /// Returns only the two keys of the first matching document, or null when the prestación has no
    /// such document.
    /// </summary>
    public TrasladoDocumentoObservacion CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
    {
      var result = _contexto.TrasladoDocumento_MPE
        .Where(p => p.CODPRESTACION == codPrestacion && p.CODTIPODOCUMENTOPRE == codTipoDocumento)
        .Select(p => new TrasladoDocumentoObservacion()
        {
          CodPrestacion = p.CODPRESTACION,
          CodTipoDocumento = p.CODTIPODOCUMENTOPRE
        });

      TrasladoDocumentoObservacion modelo = result.FirstOrDefault();
      return modelo;
    }

    public bool ExisteDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
    {
      return _contexto.TrasladoDocCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion &&
        x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
    }

    /// <summary>
    /// Finds the row by the same four keys that ExisteDocumentoCriterio checks, and saves the new
    /// CUMPLE value through change tracking.
    /// </summary>
    public void ActualizarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
    {
      TrasladoDocCriterio_MPE modelo = SeleccionarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
      modelo.CUMPLE = cumple;
      _contexto.SaveChanges();
    }

    private TrasladoDocCriterio_MPE SeleccionarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
    {
      return _contexto.TrasladoDocCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion &&
        x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
    }

    public void InsertarDocumentoCriterio(TrasladoDocCriterio_MPE modelo)
    {
      _contexto.TrasladoDocCriterio_MPE.Add(modelo);
      _contexto.SaveChanges();
    }

    public List<CriterioDocTraslado_MPE> SeleccionarTDocTrasladoCriterios(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
    {
      // Joins document types to their criteria on CODTDOCXTRASLADO, then keeps the criteria of the
      // given document type and phase.
      var query = _contexto.TDocumentoXTraslado_MPE.Join(
        _contexto.CriterioDocTraslado_MPE, tt => tt.CODTDOCXTRASLADO, c => c.CODTDOCXTRASLADO,
        (tt, c) => new { tt, c })
        .Where(x => x.tt.CODTIPODOCUMENTOPRE == codTipoDocumento && x.c.FASE == fase)
        .Select(x => x.c);

      return query.ToList();
    }
  }
}
