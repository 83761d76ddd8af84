// Stand-in for IIS (which can't be had here): serves a classic ASP.NET site folder on 127.0.0.1.
// It creates the ASP.NET application domain over the folder and hands each HttpListener request to HttpRuntime.
// Use: mono HostWeb.exe SITE_FOLDER PORT
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace HostWeb
{
    public class Programa
    {
        public static void Main(string[] args)
        {
            string sitio = Path.GetFullPath(args[0]);
            string prefijo = "http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8080") + "/";
            // ApplicationHost loads this type from the site's bin folder.
            File.Copy(typeof(Programa).Assembly.Location, Path.Combine(sitio, "bin", "HostWeb.exe"), true);
            var host = (Anfitrion)ApplicationHost.CreateApplicationHost(typeof(Anfitrion), "/", sitio);
            // The listener runs inside the ASP.NET domain: an HttpListenerContext can't cross application domains.
            host.Escuchar(prefijo);
        }
    }

    public class Anfitrion : MarshalByRefObject
    {
        public void Escuchar(string prefijo)
        {
            var oyente = new HttpListener();
            oyente.Prefixes.Add(prefijo);
            oyente.Start();
            Console.WriteLine("Escuchando en " + prefijo);
            while (true)
            {
                var contexto = oyente.GetContext();
                var peticion = new Peticion(contexto);
                try { HttpRuntime.ProcessRequest(peticion); peticion.Terminada.WaitOne(); }
                catch (Exception ex) { Console.Error.WriteLine(ex); contexto.Response.StatusCode = 500; }
                finally { contexto.Response.Close(); }
            }
        }

        public override object InitializeLifetimeService() { return null; }
    }

    class Peticion : SimpleWorkerRequest
    {
        readonly HttpListenerContext contexto;
        // Set when ASP.NET has finished the request (async handlers such as MVC's end after ProcessRequest returns).
        public readonly System.Threading.ManualResetEvent Terminada = new System.Threading.ManualResetEvent(false);

        // The site's IIS folder was /Humano (055's Nombramientos and Encargo controllers redirect to /Humano/Default.aspx): /Humano/ serves the same site.
        static string Ruta(HttpListenerContext c) { string r = c.Request.Url.AbsolutePath; return r.StartsWith("/Humano/") ? r.Substring(7) : r; }

        public Peticion(HttpListenerContext contexto)
            : base(Ruta(contexto).TrimStart('/'), contexto.Request.Url.Query.TrimStart('?'), new StringWriter())
        {
            this.contexto = contexto;
        }

        // SimpleWorkerRequest takes what follows the first '/' of the page as path info, so pages in subfolders (CL/, PP/, ...)
        // were not found: the whole path is the file path here.
        public override string GetUriPath() { return Ruta(contexto); }
        public override string GetFilePath() { return Ruta(contexto); }
        public override string GetPathInfo() { return ""; }
        public override string GetRawUrl() { return contexto.Request.RawUrl; }
        public override string GetFilePathTranslated()
        {
            string relativa = Uri.UnescapeDataString(Ruta(contexto).TrimStart('/')).Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(HttpRuntime.AppDomainAppPath, relativa);
        }

        public override string GetHttpVerbName() { return contexto.Request.HttpMethod; }
        public override string GetRemoteAddress() { return contexto.Request.RemoteEndPoint.Address.ToString(); }
        public override string GetKnownRequestHeader(int index) { return contexto.Request.Headers[GetKnownRequestHeaderName(index)]; }
        public override string GetUnknownRequestHeader(string name) { return contexto.Request.Headers[name]; }

        public override byte[] GetPreloadedEntityBody()
        {
            if (!contexto.Request.HasEntityBody) return null;
            using (var ms = new MemoryStream()) { contexto.Request.InputStream.CopyTo(ms); return ms.ToArray(); }
        }

        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override void SendStatus(int statusCode, string statusDescription) { contexto.Response.StatusCode = statusCode; }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Content-Length") return;
            if (name == "Content-Type") contexto.Response.ContentType = value;
            else if (name == "Location") contexto.Response.RedirectLocation = value;
            else contexto.Response.AppendHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) { contexto.Response.OutputStream.Write(data, 0, length); }
        public override void FlushResponse(bool finalFlush) { contexto.Response.OutputStream.Flush(); }
        public override void EndOfRequest() { Terminada.Set(); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var archivo = File.OpenRead(filename))
            {
                archivo.Seek(offset, SeekOrigin.Begin);
                var datos = new byte[length < 0 ? archivo.Length - offset : length];
                int leidos = archivo.Read(datos, 0, datos.Length);
                contexto.Response.OutputStream.Write(datos, 0, leidos);
            }
        }
    }
}
