/*
 * Reads and writes the documents attached to an escalation case through two routes. Single-row
 * lookup, insert, delete and the validity flag go through one context object that the instance
 * keeps. The full document checklist for a case is read with hand-written SQL on a fresh
 * connection from Motor. CargarDocumentoRespuesta reuses Seleccionar with a fixed type code and
 * reshapes the row into the same model that CargarDocumentos returns. Eliminar and
 * ActualizarEsValido also look the row up through Seleccionar, then change it in the same context
 * and save it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using System.Data;
using System.Data.OracleClient;
using EscalamientonDocumento = FendaNo.Modelo.PE.EscalamientonDocumento;


namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Documentos asociados al escalamiento
    /// </summary>
    public class EscalamientoDocumentosBD : BaseBD
    {

        #region Variables

        /// <summary>
        /// Created once per instance and shared by Seleccionar, Insertar, Eliminar and
        /// ActualizarEsValido, so the rows these methods change are the ones this same context
        /// returned.
        /// </summary>
        private HGEscalamientoContexto _contexto;

        #endregion

        #region Constructores

        /// <inheritdoc />
        /// <summary>
        /// Constructor base de datos documentos escalamiento, obliga el default constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public EscalamientoDocumentosBD(Motor MotorBD)
            : base(MotorBD)
        {
            // The context is built on the same Motor the base class receives, so both data routes
            // use the same engine.
            _contexto = new HGEscalamientoContexto(Motor);
        }
        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Seleccionar un EscalamientoDocumento_MTH por CodEscalamiento y CodTipoDocumento
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public EscalamientoDocumento_MTH Seleccionar(decimal codEscalamiento, decimal codTipoDocumento)
        {
            // Both keys must match, and FirstOrDefault gives null when no row has that pair.
            // Callers such as Eliminar and CargarDocumentoRespuesta branch on that null.
            return _contexto.EscalamientoDocumento_MTH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento && x.CODTIPODOCUMENTO == codTipoDocumento);
        }
        /// <summary>
        /// Cargar todos los documentos de un escalamiento en especifico
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <returns></returns>
        public List<EscalamientonDocumento> CargarDocumentos(decimal codEscalamiento)
        {
            // An empty list is returned when the query yields no rows.
            var resultado = new List<EscalamientonDocumento>();
            using (var connection = Motor.CrearConnection())
            {
                // The connection is opened here because the reader is created directly on it. The
                // using blocks close the reader, the command and the connection in reverse order.
                connection.Open();
                using (var command = Motor.CrearCommand(connection))
                {
                    // Lists every document type configured for the case's origin type, left-joined
                    // to the uploaded document row. A type with no upload still appears, with null
                    // file columns and EXISTE taken from the ConvNumber("0") branch. The case code
                    // is bound once as a parameter, inside the ESCALAMIENTO_TH join condition.
                    command.CommandText = @"SELECT
                           ES.CODESCALAMIENTO,
                           TT.CODTIPODOCUMENTO,
                           TP.TIPODOCUMENTO,
                           TT.ESOBLIGATORIO,
                           ED.NOMBREORIGINAL,
                           ED.RUTA,
                           ED.ESVALIDO,
                           CASE WHEN ED.CODESCALAMIENTO IS NOT NULL THEN " + Motor.Sql.ConvNumber("1") + " ELSE " + Motor.Sql.ConvNumber("0") + @" END EXISTE,
                           TP.OBSERVACIONES
                        FROM TDOCUMENTOXESCALAMIENTO_TH TT
                        INNER JOIN TIPODOCUMENTOESC_TH TP on TP.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
                        INNER JOIN ESCALAMIENTO_TH ES on ES.CODESCALAMIENTO = " + Motor.CrearParam(command, "CODESCALAMIENTO", codEscalamiento) + @"
                        INNER JOIN ORIGENESCALAMIENTO_TH OE on ES.CODESCALAMIENTO = OE.CODESCALAMIENTO
                        INNER JOIN TIPOORIGENESCALAMIENTO_TH TOE on OE.CODTIPOORIGEN = TOE.CODTIPOORIGENESC
                        LEFT JOIN ESCALAMIENTODOCUMENTO_TH ED on TP.CODTIPODOCUMENTO = ED.CODTIPODOCUMENTO AND ED.CODESCALAMIENTO = ES.CODESCALAMIENTO
                        WHERE TT.CODTIPOORIGENESC = TOE.CODTIPOORIGENESC";
                    using (var dr = Motor.CrearDataReader(command))
                    {
                        while (dr.Read())
                        {
                            // Reads columns by ordinal, so the positions below must follow the
                            // SELECT list order. Null numeric columns become zero and null text
                            // columns become null.
                            resultado.Add(new EscalamientonDocumento
                            {
                                CodEscalamiento = dr.IsDBNull(0) ? decimal.Zero : dr.GetDecimal(0),
                                CodTipoDocumento = dr.IsDBNull(1) ? decimal.Zero : dr.GetDecimal(1),
                                TipoDocumento = dr.IsDBNull(2) ? null : dr.GetString(2),
                                EsObligatorio = dr.IsDBNull(3) ? null : dr.GetString(3),
                                NombreOriginal = dr.IsDBNull(4) ? null : dr.GetString(4),
                                Ruta = dr.IsDBNull(5) ? null : dr.GetString(5),
                                EsValido = dr.IsDBNull(6) ? null : dr.GetString(6),
                                Existe = dr.IsDBNull(7) ? decimal.Zero : dr.GetDecimal(7),
                                Observaciones = dr.IsDBNull(8) ? null : dr.GetString(8)
                            });

                        }
                    }
                    
                }
                
            }
            return resultado;
        }
        /// <summary>
        /// The answer document of a case: the one of document type 7, which the edit screen uploads
        /// as the answer. Null when none was uploaded.
        /// </summary>
        public EscalamientonDocumento CargarDocumentoRespuesta(decimal codEscalamiento)
        {
            // Passes the fixed type code 7 to Seleccionar and returns null when that pair has no
            // row.
            var documento = Seleccionar(codEscalamiento, 7);
            if (documento == null) return null;
            // Only the stored columns are copied. Existe is set to 1 because a row was found,
            // matching the EXISTE value CargarDocumentos gives to uploaded types. TipoDocumento,
            // EsObligatorio and Observaciones stay unset.
            return new EscalamientonDocumento
            {
                CodEscalamiento = documento.CODESCALAMIENTO,
                CodTipoDocumento = documento.CODTIPODOCUMENTO,
                NombreOriginal = documento.NOMBREORIGINAL,
                Ruta = documento.RUTA,
                EsValido = documento.ESVALIDO,
                Existe = 1
            };
        }
        /// <summary>
        /// Insertar un EscalamientoDocumento_MTH
        /// </summary>
        /// <param name="modelo"></param>
        public void Insertar(EscalamientoDocumento_MTH modelo)
        {
            _contexto.EscalamientoDocumento_MTH.Add(modelo);
            // Saves right away, so each call is its own write to the database.
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Eliminar un EscalamientoDocumento_MTH
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        public void Eliminar(decimal codEscalamiento, decimal codTipoDocumento)
        {
            var modelo = Seleccionar(codEscalamiento, codTipoDocumento);
            // When the pair has no row the call does nothing and nothing is saved.
            if (modelo != null)
            {
                _contexto.EscalamientoDocumento_MTH.Remove(modelo);
                _contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Actualiza el estao del campo EsValido
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="esValido"></param>
        public void ActualizarEsValido(decimal codEscalamiento, decimal codTipoDocumento, string esValido)
        {
            var modelo = Seleccionar(codEscalamiento, codTipoDocumento);
            // Seleccionar's result is used without a null check here, so the pair must match an
            // existing row. The change reaches the database through the SaveChanges call that
            // follows.
            modelo.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }
        #endregion Metodos Publicos

    }
}
