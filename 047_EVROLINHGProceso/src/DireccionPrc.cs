/*
 * Each method opens its own DireccionBD on the Motor inherited from BasePrc, forwards the call to
 * it and disposes it when the using block ends, so no database object or state lasts between
 * calls. Insertar and Actualizar take the same fourteen address parts as plain objects and pass
 * them through in the same order, with no conversion or checks at this level. CrearCodigoDireccion
 * returns an int, while both writers take the code as object.
 */
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Direcciones (Direccion_TH) por sus partes de nomenclatura, sobre DireccionBD.
    /// </summary>
    public class DireccionPrc : BasePrc
    {
        /// <summary>
        /// The Motor given here is stored by BasePrc; every method below builds its DireccionBD
        /// from it.
        /// </summary>
        public DireccionPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// El siguiente código de dirección (el mayor existente más uno).
        /// </summary>
        public int CrearCodigoDireccion()
        {
            // A fresh DireccionBD per call; it is disposed even when the call throws.
            using (DireccionBD db = new DireccionBD(Motor))
            {
                // The returned value is computed before Dispose runs, so the result is complete
                // when the database object closes.
                return db.CrearCodigoDireccion();
            }
        }

        /// <summary>
        /// Every argument is object, so DireccionBD.Insertar matches them by position only: two
        /// swapped parts still compile and reach the database in the wrong columns.
        /// </summary>
        public void Insertar(object oCodDireccion, object oCodTipoViaprincipal, object oNumviaprincipal,
                             object oCodLetraViaPrincipal, object oCodPrefijo, object oCodLetraPrefijo,
                             object oCodOrientacionViaPrincipal, object oNumViaSecundaria, object oCodLetraViaSecundaria,
                             object oCodSufijo, object oCodLetraSufijo, object oNumPlaca, object oCodOrientacionViaSecundaria,
                             object oComplemento)
        {
            using (DireccionBD db = new DireccionBD(Motor))
            {
                // The argument order here must stay the same as the parameter order above and the
                // order DireccionBD.Insertar expects.
                db.Insertar(oCodDireccion, oCodTipoViaprincipal, oNumviaprincipal, oCodLetraViaPrincipal, oCodPrefijo, oCodLetraPrefijo,
                    oCodOrientacionViaPrincipal, oNumViaSecundaria, oCodLetraViaSecundaria, oCodSufijo, oCodLetraSufijo, oNumPlaca,
                    oCodOrientacionViaSecundaria, oComplemento);
            }
        }

        /// <summary>
        /// This method has the same fourteen positional object parameters as Insertar, so the same
        /// ordering rule applies.
        /// </summary>
        public void Actualizar(object oCodDireccion, object oCodTipoViaprincipal, object oNumviaprincipal,
                               object oCodLetraViaPrincipal, object oCodPrefijo, object oCodLetraPrefijo,
                               object oCodOrientacionViaPrincipal, object oNumViaSecundaria, object oCodLetraViaSecundaria,
                               object oCodSufijo, object oCodLetraSufijo, object oNumPlaca, object oCodOrientacionViaSecundaria,
                               object oComplemento)
        {
            using (DireccionBD db = new DireccionBD(Motor))
            {
                // The arguments are forwarded unchanged; any null or type mismatch surfaces only
                // in DireccionBD.
                db.Actualizar(oCodDireccion, oCodTipoViaprincipal, oNumviaprincipal, oCodLetraViaPrincipal, oCodPrefijo, oCodLetraPrefijo,
                    oCodOrientacionViaPrincipal, oNumViaSecundaria, oCodLetraViaSecundaria, oCodSufijo, oCodLetraSufijo, oNumPlaca,
                    oCodOrientacionViaSecundaria, oComplemento);
            }
        }
    }
}
