// Stand-in for Microsoft.SharePoint.Client (CSOM). There is no SharePoint server here: the objects only hold what the
// caller sets, and every call that would go to the server (ExecuteQuery, OpenBinaryDirect, SaveBinaryDirect) throws
// the WebException that an unreachable server gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Net;
using System.Security;

namespace Microsoft.SharePoint.Client
{
    public class ClientContext : IDisposable
    {
        public ClientContext(string webFullUrl)
        {
            Url = webFullUrl;
            Web = new Web();
        }

        public string Url { get; }

        public ICredentials Credentials { get; set; }

        public Web Web { get; }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
        {
        }

        public void ExecuteQuery()
        {
            throw SinServidor(Url);
        }

        public void Dispose()
        {
        }

        internal static WebException SinServidor(string url)
        {
            return new WebException("No SharePoint server is available at " + url, WebExceptionStatus.ConnectFailure);
        }
    }

    public class SharePointOnlineCredentials : ICredentials
    {
        public SharePointOnlineCredentials(string username, SecureString password)
        {
            UserName = username;
        }

        public string UserName { get; }

        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            return null;
        }
    }

    public class Web
    {
        public ListCollection Lists { get; } = new ListCollection();
    }

    public class ListCollection
    {
        public List GetByTitle(string title)
        {
            return new List { Title = title };
        }
    }

    public class List
    {
        public string Title { get; set; }

        public Folder RootFolder { get; } = new Folder();
    }

    public class Folder
    {
        public string Name { get; set; }

        public string ServerRelativeUrl { get; set; }

        public FolderCollection Folders { get; } = new FolderCollection();

        public FileCollection Files { get; } = new FileCollection();

        /// <summary>
        /// Does nothing here; CSOM would delete the folder at the next ExecuteQuery.
        /// </summary>
        public void DeleteObject()
        {
        }
    }

    public class FolderCollection : List<Folder>
    {
        /// <summary>
        /// Unlike CSOM, which makes the folder on the server at the next ExecuteQuery and names it
        /// by the last part of the address, this stub lists it at once with the whole address as
        /// Name.
        /// </summary>
        public Folder Add(string url)
        {
            var carpeta = new Folder { Name = url, ServerRelativeUrl = url };
            base.Add(carpeta);
            return carpeta;
        }
    }

    public class FileCollection : List<File>
    {
    }

    public class File
    {
        public string Name { get; set; }

        public string ServerRelativeUrl { get; set; }

        public void DeleteObject()
        {
        }

        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            throw ClientContext.SinServidor(context.Url);
        }

        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            throw ClientContext.SinServidor(context.Url);
        }
    }

    public class MoveCopyOptions
    {
    }

    public static class MoveCopyUtil
    {
        // The copy would run on the server at the next ExecuteQuery, which throws here.
        public static void CopyFile(ClientContext context, string srcUrl, string destUrl, bool overwrite, MoveCopyOptions options)
        {
        }
    }

    public class FileInformation
    {
        public Stream Stream { get; set; }
    }
}
