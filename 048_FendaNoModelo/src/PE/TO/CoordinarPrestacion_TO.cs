/*
 * Names three coordination objects and three short aliases as shared strings. The fields are
 * static readonly rather than const, so their values are read at runtime and cannot appear where a
 * compile-time constant is required.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public static class CoordinarPrestacion_TO
    {
        public static readonly String CoordinarObjeto = "CoordinarPrestacion";
        public static readonly String CoordinarCertificadoObjeto = "CoordinarCertificado";
        public static readonly String CoordinarDocumentosObjeto = "CoordinarDocumentos";
        public static readonly String AliasOrden = "GES";
        public static readonly String AliasCertificadoOrden = "CER";
        public static readonly String AliasDocumentosOrden = "DOC";
    }
}
