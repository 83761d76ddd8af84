/*
 * Maintains third-party (tercero) records together with their bank certification and court order
 * documents. Reads and writes go through TercerosBD, and files go to a NAS repository.
 * CargarTercero loads a record, copies its account number into the confirmation field, and turns
 * each stored document into a byte payload for the view. Editar runs its checks in order: mode,
 * account confirmation, required documents and bank digit count. It then stores any new files in
 * the repository, and only after that inserts or updates the record along with the new document
 * rows. The shared Motor supplies the database access and the user stamped on records and
 * documents.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.BD;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Http;
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Proceso.FM
{
    public class TercerosPrc : BasePrc
    {
        private readonly BD.FM.TercerosBD _tercerosBD;

        public TercerosPrc(Motor motor) : base(motor)
        {
            _tercerosBD = new BD.FM.TercerosBD(motor);
        }

        public async Task CargarFiltro(TercerosFiltro_M modeloFiltro)
        {
            modeloFiltro.FiltroLista = await _tercerosBD.CargarFiltro(modeloFiltro);
        }

        public async Task CargarTercero(TercerosEditar_M modelo)
        {
            modelo.Terceros = await _tercerosBD.Seleccionar(modelo.CodTercero);
            // Copying the stored account into the confirmation field lets an unchanged form pass
            // the equality check in Editar. When no record is found, both values are null.
            modelo.NumCuentaConfirmacion = modelo.Terceros?.NUMCUENTA;
            await CargarTercerosDocumentoLista(modelo);
        }

        /// <summary>
        /// Each of the two document slots ends up null when no stored document of its type exists.
        /// </summary>
        public async Task CargarTercerosDocumentoLista(TercerosEditar_M modelo)
        {
            var documentoLista = await _tercerosBD.SeleccionarDocumentoLista(modelo.CodTercero);
            var repositorioNASPrc = new RepositorioNAS(Motor);

            modelo.PeticionArchivoCertificacionBancaria = ObtenerPeticionArchivo(TercerosDocumentoEnum.CertificacionBancaria, documentoLista, repositorioNASPrc);
            modelo.PeticionArchivoOrdenJudicial = ObtenerPeticionArchivo(TercerosDocumentoEnum.OrdenJudicial, documentoLista, repositorioNASPrc);
        }

        public async Task Editar(
            TercerosEditar_M modelo,

            string nombreCertificacionBancaria,
            Stream archivoCertificacionBancaria,

            string nombreOrdenJudicial,
            Stream archivoOrdenJudicial)
        {
            // "I" leads to Insertar and "U" leads to Actualizar further down. Any other mode is
            // rejected before anything is read or written.
            if (modelo.Modo != "I" && modelo.Modo != "U") throw new ApplicationException("Modo desconocido. Valor: " + modelo.Modo);
            if (modelo.Terceros.NUMCUENTA != modelo.NumCuentaConfirmacion) throw new ApplicationException("El número de cuenta y su confirmación deben ser iguales");
            // On insert, both documents must be uploaded now. On update, the checks further down
            // accept documents that are already stored instead.
            if (modelo.Modo == "I" && !modelo.ModificarCertificacionBancaria) throw new ApplicationException("Debe agregar la certificación bancaria");
            if (modelo.Modo == "I" && !modelo.ModificarOrdenJudicial) throw new ApplicationException("Debe agregar la orden judicial");

            // Digit validation runs before any file or database write, so a rejected account
            // leaves nothing stored.
            await ValidarCantidadDigitosBanco(modelo.Terceros.NUMCUENTA, modelo.Terceros.CODBANCO);

            // Insert starts from an empty model. Update starts from the stored row, so any column
            // not copied below keeps its saved value.
            var modeloEditar = new Terceros_MFM();
            if (modelo.Modo == "U")
            {
                modeloEditar = await _tercerosBD.Seleccionar(modelo.CodTercero);
                if (modeloEditar == null) throw new ApplicationException($"No fue posible cargar el tercero con identificador {modelo.CodTercero}");
            }

            // On insert the key is the NIT, and a null NIT gives 0. On update the key stays the
            // code of the selected tercero.
            modeloEditar.CODTERCERO = (modelo.Modo == "U") ? modelo.CodTercero : modelo.Terceros.NIT.GetValueOrDefault();
            modeloEditar.TERCERO = modelo.Terceros.TERCERO;
            modeloEditar.NIT = modelo.Terceros.NIT;
            modeloEditar.DV = modelo.Terceros.DV;
            modeloEditar.TIPO = modelo.Terceros.TIPO;
            modeloEditar.TIPOPERSONA = modelo.Terceros.TIPOPERSONA;

            modeloEditar.TIPODOCUMENTO = modelo.Terceros.TIPODOCUMENTO;
            modeloEditar.PRIMERNOMBRE = modelo.Terceros.PRIMERNOMBRE;
            modeloEditar.SEGUNDONOMBRE = modelo.Terceros.SEGUNDONOMBRE;
            modeloEditar.PRIMERAPELLIDO = modelo.Terceros.PRIMERAPELLIDO;
            modeloEditar.SEGUNDOAPELLIDO = modelo.Terceros.SEGUNDOAPELLIDO;

            modeloEditar.CODBANCO = modelo.Terceros.CODBANCO;
            modeloEditar.NUMCUENTA = modelo.Terceros.NUMCUENTA;
            modeloEditar.CUENTATIPO = modelo.Terceros.CUENTATIPO;

            modeloEditar.CODCIUDAD = modelo.Terceros.CODCIUDAD;
            modeloEditar.DIRECCION = modelo.Terceros.DIRECCION;
            modeloEditar.EMAIL = modelo.Terceros.EMAIL;
            modeloEditar.TELEFONO = modelo.Terceros.TELEFONO;

            // Exactly one flag becomes "S" for TIPO "J", "F" or "O". Any other TIPO leaves all
            // three flags as "N".
            modeloEditar.ESJUZGADO = (modelo.Terceros.TIPO == "J") ? "S" : "N";
            modeloEditar.ESFONDO = (modelo.Terceros.TIPO == "F") ? "S" : "N";
            modeloEditar.ESOTRO = (modelo.Terceros.TIPO == "O") ? "S" : "N";

            // On insert both upload flags are true, so this list only matters in the update
            // branches below.
            var documentoListaActual = await _tercerosBD.SeleccionarDocumentoLista(modelo.CodTercero);
            var documentoLista = new List<TercerosDocumento_MFM>();
            if (modelo.ModificarCertificacionBancaria)
            {
                // The file goes to the repository before the database write, so it is already
                // stored when Insertar or Actualizar runs. Type 1 is the bank certification slot
                // throughout this method.
                InsertarDocumentoTercero(modeloEditar.CODTERCERO, 1, nombreCertificacionBancaria, archivoCertificacionBancaria, out var nombreArchivo, out var rutaArchivo);
                documentoLista.Add(new TercerosDocumento_MFM()
                {
                    CODTERCERO = modeloEditar.CODTERCERO,
                    CODTIPODOCUMENTOTERCERO = 1,
                    NOMBREORIGINAL = nombreCertificacionBancaria,
                    NOMBRE = nombreArchivo,
                    RUTA = rutaArchivo,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario
                });
            }
            else
            {
                // An update without a new certification is accepted only if a type-1 document is
                // already stored.
                if (!documentoListaActual.Any(x => x.CODTIPODOCUMENTOTERCERO == 1)) throw new ApplicationException("Debe agregar la certificación bancaria");
            }

            if (modelo.ModificarOrdenJudicial)
            {
                // Type 2 is the court order slot. It follows the same store-then-record order as
                // the certification.
                InsertarDocumentoTercero(modeloEditar.CODTERCERO, 2, nombreOrdenJudicial, archivoOrdenJudicial, out var nombreArchivo, out var rutaArchivo);
                documentoLista.Add(new TercerosDocumento_MFM()
                {
                    CODTERCERO = modeloEditar.CODTERCERO,
                    CODTIPODOCUMENTOTERCERO = 2,
                    NOMBREORIGINAL = nombreOrdenJudicial,
                    NOMBRE = nombreArchivo,
                    RUTA = rutaArchivo,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario
                });
            }
            else
            {
                if (!documentoListaActual.Any(x => x.CODTIPODOCUMENTOTERCERO == 2)) throw new ApplicationException("Debe agregar la orden judicial");
            }

            // Creation time is set only on insert and modification time only on update. USUARIO is
            // overwritten in both cases.
            if (modelo.Modo == "I")
            {
                modeloEditar.FECHACREACION = DateTime.Now;
                modeloEditar.USUARIO = Motor.Usuario;
                await _tercerosBD.Insertar(modeloEditar, documentoLista);
            }
            else
            {
                modeloEditar.FECHAMODIFICACION = DateTime.Now;
                modeloEditar.USUARIO = Motor.Usuario;
                await _tercerosBD.Actualizar(modeloEditar, documentoLista);
            }
        }

        /// <summary>
        /// Si se seleccionó un banco, entonces se valida que la cantidad de digitos de la cuenta
        /// coincida con la cantidad de digitos permitida por el banco
        /// </summary>
        public async Task ValidarCantidadDigitosBanco(string numCuenta, decimal? codBanco)
        {

            // Without a bank or a non-blank account there is nothing to compare, so the account is
            // accepted.
            if (codBanco == null || string.IsNullOrWhiteSpace(numCuenta)) return;

            var banco = await _tercerosBD.SeleccionarBanco(codBanco.Value);
            // An unknown bank, or a bank with no configured digit counts, places no restriction on
            // the account.
            if (string.IsNullOrWhiteSpace(banco?.CANTIDADDIGITOSVALIDA)) return;

            // For example, "10,12" yields "10" and "12", so an account of length 10 passes and one
            // of length 11 throws. Only the whole string is trimmed, so an entry like " 12" never
            // matches any length.
            var cantidadesValidas = banco.CANTIDADDIGITOSVALIDA.Trim().Split(',');
            if (!cantidadesValidas.Any(x => x == numCuenta.Length.ToString()))
                throw new ApplicationException("La cantidad de digitos de la cuenta no es permitida para el banco seleccionado");
        }

        /// <summary>
        /// For tercero 900123, type 1 and "cert.banco.pdf", the text after the last dot gives
        /// "pdf". The file name is then "DOCTER-900123-1.pdf", stored under
        /// Path.Combine("Terceros", "900123"). A name without a dot uses the whole name as the
        /// extension. Every upload of a given tercero and type reuses the same file name. Any
        /// failure is rethrown as an ApplicationException that carries the inner message.
        /// </summary>
        private void InsertarDocumentoTercero(decimal codTercero, decimal codTipoDocumento, string nombreOriginal, Stream archivo, out string nombre, out string ruta)
        {
            try
            {
                var extension = nombreOriginal.Split('.');
                var formato = extension[extension.Length - 1];

                nombre = $"DOCTER-{codTercero:#0}-{codTipoDocumento:#0}.{formato}";
                ruta = Path.Combine("Terceros", codTercero.ToString("#0"));
                var repositorioNASPrc = new RepositorioNAS(Motor);
                repositorioNASPrc.CargarDocumento(ruta, archivo, nombre);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Passes straight through to TercerosBD. Any handling of the tercero's documents happens
        /// there.
        /// </summary>
        public async Task Eliminar(decimal codTercero)
        {
            await _tercerosBD.Eliminar(codTercero);
        }

        public async Task EliminarDocumento(decimal codTercero, decimal codTipoDocumento)
        {
            await _tercerosBD.EliminarDocumento(codTercero, codTipoDocumento);
        }

        /// <summary>
        /// Returns null when the list is null or holds no document of the requested type. Otherwise
        /// the first match is downloaded. The name part before the first dot becomes PETICION and
        /// the part after the last dot becomes FORMATO, so "extracto.mayo.pdf" gives "extracto" and
        /// "pdf". CODPETICION is 0 and ESTADO is "T".
        /// </summary>
        private static PeticionArchivo_M ObtenerPeticionArchivo(TercerosDocumentoEnum tipoDocumentoEnum, List<TercerosDocumento_MFM> documentoLista, RepositorioNAS repositorioNASPrc)
        {
            if (documentoLista != null && documentoLista.Any(x => x.CODTIPODOCUMENTOTERCERO == (int)tipoDocumentoEnum))
            {
                var documento = documentoLista.FirstOrDefault(x => x.CODTIPODOCUMENTOTERCERO == (int)tipoDocumentoEnum);
                var archivoStream = repositorioNASPrc.DescargarDocumento(documento.RUTA, documento.NOMBRE);
                var peticionArchivo = new PeticionArchivo_M()
                {
                    CODPETICION = 0,
                    PETICION = documento.NOMBREORIGINAL.Split('.')[0],
                    FORMATO = documento.NOMBREORIGINAL.Split('.')[(documento.NOMBREORIGINAL.Split('.').Length) - 1],
                    ESTADO = "T"
                };
                // The whole download is buffered in memory so the view model carries the file as a
                // byte array.
                using (var streamy = new MemoryStream())
                {
                    archivoStream.CopyTo(streamy);
                    peticionArchivo.ARCHIVOBYTE = streamy.ToArray();
                }
                return peticionArchivo;
            }

            return null;
        }
    }
}
