/*
 * Reads and writes third parties (Terceros_MFM) and their per-type documents through the FM Entity
 * Framework context: lookups, a filtered listing joined to document type names, code numbering,
 * and insert, update and delete operations. Each write makes its row changes inside a database
 * transaction and, after the commit, adds an audit row holding JSON snapshots of the third party
 * and its documents from before and/or after the change. CargarTerceroAuditoria builds the
 * snapshots and GuardarTerceroAuditoria stores them, numbering audit rows per third party and
 * writing an error log entry instead of throwing when it fails.
 */
using FendaNo.BD.AH;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class TercerosBD : BaseBD
    {
        /// <summary>
        /// Taken from the engine passed to the constructor; every query, save and transaction in
        /// this class goes through this one context.
        /// </summary>
        private readonly FMContexto _contexto;

        public TercerosBD(Motor motor) : base(motor)
        {
            _contexto = motor.FMContexto;
        }

        #region Consultas

        /// <summary>
        /// Returns the tracked third party with that code, or null when none exists; Eliminar
        /// removes this same tracked instance.
        /// </summary>
        public async Task<Terceros_MFM> Seleccionar(decimal codTercero)
        {
            return await _contexto.Terceros_MFM
                .FirstOrDefaultAsync(x => x.CODTERCERO == codTercero);
        }

        /// <summary>
        /// Terceros que cumplen los filtros dados (los vacíos no filtran), con el nombre de su tipo de
        /// documento.
        /// </summary>
        public async Task<List<TercerosFiltroItem_M>> CargarFiltro(TercerosFiltro_M filtro)
        {
            // Untracked because the rows are only read; each filter below narrows the query only
            // when its value is present.
            IQueryable<Terceros_MFM> consulta = _contexto.Terceros_MFM.AsNoTracking();
            if (filtro.CodTercero.HasValue)
                consulta = consulta.Where(x => x.CODTERCERO == filtro.CodTercero.Value);
            // A blank or whitespace type counts as no filter.
            if (!string.IsNullOrWhiteSpace(filtro.TipoTercero))
                consulta = consulta.Where(x => x.TIPO == filtro.TipoTercero);
            if (filtro.TipoPersona.HasValue)
                consulta = consulta.Where(x => x.TIPOPERSONA == filtro.TipoPersona);

            // Left join: a third party whose TIPODOCUMENTO matches no document type row is still
            // listed, with a null TipoDocumento. Results are ordered by code.
            return await (from t in consulta
                          join d in _contexto.TipoDocumento_MFM on t.TIPODOCUMENTO equals d.CODTIPODOCUMENTO into documentos
                          from d in documentos.DefaultIfEmpty()
                          orderby t.CODTERCERO
                          select new TercerosFiltroItem_M
                          {
                              Terceros = t,
                              TipoDocumento = d.TIPODOCUMENTO
                          }).ToListAsync();
        }

        public async Task<Banco_MFM> SeleccionarBanco(decimal codBanco)
        {
            return await _contexto.Banco_MFM
                .FirstOrDefaultAsync(x => x.CODBANCO == codBanco);
        }

        /// <summary>
        /// Returns an empty list, not null, when the third party has no documents.
        /// </summary>
        public async Task<List<TercerosDocumento_MFM>> SeleccionarDocumentoLista(decimal codTercero)
        {
            return await _contexto.TercerosDocumento_MFM
                .Where(x => x.CODTERCERO == codTercero).ToListAsync();
        }

        /// <summary>
        /// Next third party code is the highest existing CODTERCERO plus one, or 1 on an empty
        /// table; e.g. codes 3, 7 and 12 give 13. The transaction is disposed without a commit, and
        /// the method only reads.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivo()
        {
            using (var transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                decimal consecutivo = 0;
                // MaxAsync over an empty set throws, so existence is checked first.
                bool existe = await _contexto.Terceros_MFM.AnyAsync();

                if (existe)
                    consecutivo = await _contexto.Terceros_MFM.MaxAsync(x => x.CODTERCERO);

                return ++consecutivo;
            }
        }

        #endregion

        #region Operacion

        /// <summary>
        /// Saves the third party first so its CODTERCERO is known, then copies that code into each
        /// document before adding it; disposing the transaction without a commit rolls back
        /// everything if any step throws.
        /// </summary>
        public async Task Insertar(Terceros_MFM modelo, List<TercerosDocumento_MFM> documentoLista)
        {
            var transaccion = await _contexto.Database.BeginTransactionAsync();

            try
            {
                await _contexto.Terceros_MFM.AddAsync(modelo);
                await _contexto.SaveChangesAsync();

                foreach (TercerosDocumento_MFM documento in documentoLista)
                {
                    documento.CODTERCERO = modelo.CODTERCERO;
                    await _contexto.TercerosDocumento_MFM.AddAsync(documento);
                    await _contexto.SaveChangesAsync();
                }

                // The snapshot is taken only after the commit, so a failed insert leaves no audit
                // row; the audit write itself runs outside the transaction.
                await transaccion.CommitAsync();

                var valorNuevo = await CargarTerceroAuditoria(modelo.CODTERCERO);
                await GuardarTerceroAuditoria(modelo.CODTERCERO, "I", valorNuevo);
            }
            finally
            {
                if (transaccion != null)
                    transaccion.Dispose();
            }
        }
        public async Task Actualizar(Terceros_MFM modelo, List<TercerosDocumento_MFM> documentoLista)
        {
            // Read untracked only to check that the code exists, so the later Update(modelo) does
            // not meet an already tracked instance with the same key.
            Terceros_MFM modeloActualizar = await _contexto.Terceros_MFM
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CODTERCERO == modelo.CODTERCERO);

            // When the code is not found, nothing is written and no exception is raised.
            if (modeloActualizar != null)
            {
                // The before snapshot is loaded ahead of any change so the audit row can hold both
                // states.
                TerceroAuditoria_M valorAnterior = await CargarTerceroAuditoria(modelo.CODTERCERO);

                using (var transaccion = await _contexto.Database.BeginTransactionAsync())
                {
                    _contexto.Terceros_MFM.Update(modelo);
                    await _contexto.SaveChangesAsync();

                    foreach (TercerosDocumento_MFM documento in documentoLista)
                    {
                        // Matches on the document's own CODTERCERO and type to choose between
                        // insert and update; stored documents missing from the list are left
                        // untouched.
                        TercerosDocumento_MFM documentoExistente = await _contexto.TercerosDocumento_MFM
                            .AsNoTracking()
                            .FirstOrDefaultAsync(x => x.CODTERCERO == documento.CODTERCERO
                            && x.CODTIPODOCUMENTOTERCERO == documento.CODTIPODOCUMENTOTERCERO);

                        if (documentoExistente == null)
                            _contexto.TercerosDocumento_MFM.Add(documento);
                        else
                            _contexto.TercerosDocumento_MFM.Update(documento);

                        await _contexto.SaveChangesAsync();
                    }

                    await transaccion.CommitAsync();

                    // The after snapshot is read once the commit is done; action U stores both
                    // snapshots.
                    TerceroAuditoria_M valorNuevo = await CargarTerceroAuditoria(modelo.CODTERCERO);
                    await GuardarTerceroAuditoria(modelo.CODTERCERO, "U", valorNuevo, valorAnterior);
                }
            }
        }

		/// <summary>
		/// Deletes the documents before the third party itself, both in one transaction, then
		/// audits with action D and only the before snapshot. A missing code does nothing.
		/// </summary>
		public async Task Eliminar(decimal codTercero)
		{
			Terceros_MFM modeloEliminar = await Seleccionar(codTercero);
			if (modeloEliminar != null)
			{
				TerceroAuditoria_M valorAnterior = await CargarTerceroAuditoria(codTercero);

				using (var transaccion = await _contexto.Database.BeginTransactionAsync())
				{
					List<TercerosDocumento_MFM> documentoLista = await SeleccionarDocumentoLista(codTercero);
					// The RemoveRange and its save are skipped when the third party has no
					// documents.
					if (documentoLista != null && documentoLista.Any())
					{
						_contexto.TercerosDocumento_MFM.RemoveRange(documentoLista);
						await _contexto.SaveChangesAsync();
					}

					_contexto.Terceros_MFM.Remove(modeloEliminar);
					await _contexto.SaveChangesAsync();
					await transaccion.CommitAsync();
					await GuardarTerceroAuditoria(codTercero, "D", null, valorAnterior);
				}
			}
		}

		/// <summary>
		/// Removes a single document without an explicit transaction; the audit row also uses
		/// action D but, unlike Eliminar, stores both the before and after snapshots.
		/// </summary>
		public async Task EliminarDocumento(decimal codTercero, decimal codTipoDocumento)
		{
			TercerosDocumento_MFM modeloEliminar = await _contexto.TercerosDocumento_MFM
				.FirstOrDefaultAsync(x => x.CODTERCERO == codTercero
				&& x.CODTIPODOCUMENTOTERCERO == codTipoDocumento);

			if (modeloEliminar != null)
			{
				TerceroAuditoria_M valorAnterior = await CargarTerceroAuditoria(codTercero);
				_contexto.TercerosDocumento_MFM.Remove(modeloEliminar);
				await _contexto.SaveChangesAsync();

				TerceroAuditoria_M valorNuevo = await CargarTerceroAuditoria(codTercero);
				await GuardarTerceroAuditoria(codTercero, "D", valorNuevo, valorAnterior);
			}
		}

		#endregion

		#region Auxiliares

		/// <summary>
		/// Snapshot of the third party and all its documents, read untracked so loading it adds
		/// nothing to the context's change tracker. Tercero is null when the code does not exist.
		/// </summary>
		private async Task<TerceroAuditoria_M> CargarTerceroAuditoria(decimal codTercero)
        {
            var modeloSeleccionar = await _contexto.Terceros_MFM
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CODTERCERO == codTercero);

            var listaDocumento= await _contexto.TercerosDocumento_MFM
                .AsNoTracking()
                .Where(x => x.CODTERCERO == codTercero).ToListAsync();

            return new TerceroAuditoria_M()
            {
                Tercero = modeloSeleccionar,
                TercerosDocumentoLista= listaDocumento
            };
        }

        /// <summary>
        /// Serializes only the snapshots given (a missing one stays null in the row) and adds one
        /// audit row stamped with the current time and the engine's user.
        /// </summary>
        private async Task GuardarTerceroAuditoria(decimal codTercero, string accion, TerceroAuditoria_M valorNuevo = null, TerceroAuditoria_M valorAnterior = null)
        {
            try
            {
                string jsonTerceroNuevo = null;
                string jsonTerceroAnterior = null;

                if (valorNuevo != null)
                    jsonTerceroNuevo = JsonConvert.SerializeObject(valorNuevo);

                if (valorAnterior != null)
                    jsonTerceroAnterior = JsonConvert.SerializeObject(valorAnterior);

               
                // The audit number is the highest existing one for this third party plus one,
                // starting at 1; e.g. a third party with audit rows 1 and 2 gets 3. Max is asked
                // only when rows exist because it throws on an empty set.
                decimal consecutivo = 0;
                bool existe = await _contexto.TerceroAuditoria_MFM.AnyAsync(x => x.CODTERCERO == codTercero);

                if (existe)
                {
                    consecutivo = await _contexto.TerceroAuditoria_MFM
                        .Where(x => x.CODTERCERO == codTercero)
                        .MaxAsync(x => x.CONSECUTIVO);
                }

                TerceroAuditoria_MFM modeloAdicionar = new TerceroAuditoria_MFM()
                {
                    CODTERCERO = codTercero,
                    CONSECUTIVO = ++consecutivo,
                    ACCION = accion,
                    VALORNUEVO = jsonTerceroNuevo,
                    VALORANTERIOR = jsonTerceroAnterior,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario,
                };

                await _contexto.TerceroAuditoria_MFM.AddAsync(modeloAdicionar);
                await _contexto.SaveChangesAsync();

                jsonTerceroNuevo = null;
                jsonTerceroAnterior = null;
                modeloAdicionar = null;
            }
            catch (Exception e)
            {
                // Any failure while auditing is written to the log table instead of propagating to
                // the caller; if logging fails too, the error is discarded.
                try
                {
                    LogBD bandejaBD = new LogBD(Motor);

                    string mensaje = Util.ObtenerCadenaMensajeException(e);
                    string mensajeCorto = mensaje;
                    string descripcion = "StackTrace: " + e?.StackTrace;
                    string descripcionCorta = descripcion;

                    // Message and stack trace are each cut to their first 1000 characters; e.g. a
                    // 1500-character message keeps characters 0 to 999.
                    if (mensaje.Length > 1000)
                        mensajeCorto = mensaje.Substring(0, 1000);

                    if (descripcion.Length > 1000)
                        descripcionCorta = descripcion.Substring(0, 1000);

                    Log_MFM modeloGuardar = new Log_MFM()
                    {
                        TIPO = EnumTipoLog.Error.ToString(),
                        MENSAJE = mensajeCorto,
                        DESCRIPCION = descripcionCorta,
                        AREA = "FM",
                        CONTROLADOR = "Embargo",
                        ACCION = accion,
                        FECHA = DateTime.Now,
                        USUARIO = Motor.Usuario
                    };

                    bandejaBD.Insertar(modeloGuardar);

                    bandejaBD = null;
                    mensaje = null;
                    mensajeCorto = null;
                    descripcion = null;
                    descripcionCorta = null;
                    modeloGuardar = null;
                }
                catch
                {

                }
            }
        }

		#endregion
	}
}
