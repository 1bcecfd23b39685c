/*
 * Exposes DNN Web API actions, each marked HttpPost, that list, create, edit and delete albums and
 * photos and take uploaded image files. The data actions go through the album and photo
 * repositories built in the constructor and log any exception they catch. Every action answers
 * status 200 with a body that is a JSON string, so callers learn of failure from
 * AddEditResponse.OK and Message or from an empty-string payload. The two upload actions read form
 * fields and files from HttpContext, check extensions against the host whitelist, save each file
 * under a new GUID name and pass it to Utils.copyAndSaveFile.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using Fusion.PhotoAlbum.Components;
using Fusion.PhotoAlbum.Domain;
using Fusion.PhotoAlbum.Entities;

using Newtonsoft.Json;

using static Fusion.PhotoAlbum.Components.Utils;

using DotNetNuke.ComponentModel;
using DotNetNuke.Entities.Controllers;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;
using DotNetNuke.Web.Api;

namespace Fusion.PhotoAlbum.Services
{
    public class PhotoAlbumController : DnnApiController
    {
        /// <summary>
        /// Path prefix ending in the PhotoAlbum controller segment, to which an action name such as
        /// GetImages is appended.
        /// </summary>
        public const string ServicePath = "/DesktopModules/.Fusion.PhotoAlbum/API/PhotoAlbum";

        private readonly IHostController hostController;
        private readonly IModuleController moduleController;
        private readonly IRoleController roleController;
        /// <summary>
        /// Used only by GetFolder, always with the current portal's id from PortalSettings.
        /// </summary>
        private readonly IFolderManager folderManager;

        private readonly IPhotoRepository photoRepository;
        private readonly IPhotoAlbumRepository albumRepository;

        /// <summary>
        /// Resolves the DNN controllers through their shared instance accessors and creates a new
        /// pair of repositories for each controller instance.
        /// </summary>
        public PhotoAlbumController()
        {
            this.hostController = ComponentBase<IHostController, HostController>.Instance;
            this.moduleController = ServiceLocator<IModuleController, ModuleController>.Instance;
            this.roleController = ServiceLocator<IRoleController, RoleController>.Instance;
            this.folderManager = ComponentBase<IFolderManager, FolderManager>.Instance;

            this.photoRepository = new PhotoRepository();
            this.albumRepository = new PhotoAlbumRepository();
        }

        [HttpPost]
        [DnnAuthorize]
        public HttpResponseMessage HelloWorld()
        {
            // The text is serialized to JSON before CreateResponse serializes the body again, so
            // clients receive a JSON string whose content is JSON text and must parse twice. Every
            // action here returns its body this way.
            return Request.CreateResponse(HttpStatusCode.OK, JsonConvert.SerializeObject("Hello World"));
        }

        [HttpPost]
        [DnnAuthorize]
        public HttpResponseMessage GetAlbumDefinitions(GetAlbumDefinitionsRequest getAlbumDefinitionsRequest)
        {
            try
            {
                // Returns all albums the repository yields, ordered by AlbumName with the default
                // string comparison. The request argument is not read.
                var albums = this.albumRepository.GetItems().OrderBy(x=>x.AlbumName);

                return Request.CreateResponse(HttpStatusCode.OK,  JsonConvert.SerializeObject(albums));
            }
            catch(Exception ex)
            {
                // On failure the client still gets status 200, but with an empty JSON string
                // instead of an array of albums.
                Exceptions.LogException(ex);
                return Request.CreateResponse(HttpStatusCode.OK,  JsonConvert.SerializeObject(""));
            }
        }

        [HttpPost]
        [DnnModuleAuthorize(AccessLevel = SecurityAccessLevel.Edit)]
        public HttpResponseMessage DeleteAlbumDefinition(DeleteAlbumDefinitionRequest deleteAlbumDefinitionRequest)
        {
            var response = new AddEditResponse();

            try
            {
                // OK starts false and turns true only after every step has run. Any exception
                // therefore leaves it false, while Message carries the exception text back with
                // status 200.
                response.OK = false;

                // An unknown AlbumId is not an error: nothing is deleted and OK still becomes
                // true, so deleting the same id twice reports success both times.
                var album = albumRepository.GetItem(deleteAlbumDefinitionRequest.AlbumId);

                if(album != null)
                {
                    this.albumRepository.DeleteItem(album);
                }

                response.OK =   true;
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);
                response.Message = ex.Message;
            }

            return Request.CreateResponse(HttpStatusCode.OK, JsonConvert.SerializeObject(response));

        }

        [HttpPost]
        [DnnModuleAuthorize(AccessLevel = SecurityAccessLevel.Edit)]
        public HttpResponseMessage AddAlbum(AddAlbumRequest addAlbumRequest)
        {
            var response = new AddEditResponse();

            try
            {
                response.OK = false;

                // An AlbumId of zero or less creates a new album, and a positive id must name an
                // existing one. Example: AlbumId 0 inserts a row, while AlbumId 7 with no such
                // album throws and returns OK false with Message "Album not found: 7".
                if(addAlbumRequest.AlbumId <= 0)
                {
                    var album = new PhotoAlbumInfo()
                    {
                        AlbumName = addAlbumRequest.AlbumName,
                        IsActive = addAlbumRequest.IsActive
                    };
                    
                    albumRepository.InsertItem(album);
                }
                else
                {
                    var album = albumRepository.GetItem(addAlbumRequest.AlbumId);
                    
                    if(album != null)
                    {
                        album.AlbumName = addAlbumRequest.AlbumName;
                        album.IsActive = addAlbumRequest.IsActive;
                    }
                    else
                    {
                        throw new InvalidOperationException("Album not found: " + addAlbumRequest.AlbumId);
                    }
                    
                    albumRepository.UpdateItem(album);
                }

                response.OK =   true;
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);
                response.Message = ex.Message;
            }

            return Request.CreateResponse(HttpStatusCode.OK, JsonConvert.SerializeObject(response));
        }

        [HttpPost]
        [DnnModuleAuthorize(AccessLevel = SecurityAccessLevel.Edit)]
        public HttpResponseMessage SaveFileAlbum()
        {
            var response = new AddEditResponse();

            try
            {
                response.OK = false;

                int albumId = 0;

                string albumIdP = GetStringValueFromRequest("AlbumId");
                string albumNameP = GetStringValueFromRequest("AlbumName");
                string isActiveP = GetStringValueFromRequest("IsActive");
                bool isActive = true;
                // bool.TryParse assigns false whenever it fails, so a missing or unreadable
                // IsActive ends as false, not the initial true. Likewise, albumId ends as 0 for a
                // missing or non-numeric AlbumId.
                bool.TryParse(isActiveP, out isActive);

                int.TryParse(albumIdP, out albumId);

                // Only the file posted under the form key albumFileInput is used. When none is
                // posted the indexer yields null and the album is saved without an image.
                HttpPostedFile uploadedImage = HttpContext.Current.Request.Files["albumFileInput"];


                // An absent or empty AlbumId means create. albumId is then read back from the
                // entity after InsertItem, and when that gives a positive id the block below
                // updates the new row and attaches the image. A non-numeric AlbumId such as "abc"
                // skips both blocks and still reports OK true.
                if(String.IsNullOrEmpty(albumIdP))
                {
                    var album = new PhotoAlbumInfo()
                    {
                        AlbumName = albumNameP,
                        IsActive = isActive
                    };

                    albumRepository.InsertItem(album);

                    albumId = album.AlbumId;
                }

                if(albumId > 0)
                {
                    var album = albumRepository.GetItem(albumId);

                    if(album != null)
                    {
                        album.AlbumName = albumNameP;
                        album.IsActive = isActive;

                        albumRepository.UpdateItem(album);
                    }
                    else
                    {
                        throw new InvalidOperationException("Album not found: " + albumId);
                    }

                    if(uploadedImage != null)
                    {
                        string filename = Guid.NewGuid().ToString();

                        // The extension check throws before SaveAs, so a rejected file type leaves
                        // the name and active flag already updated above but writes no file.
                        // Example: beach.png becomes the new GUID followed by .png, and a name
                        // with no extension becomes the bare GUID.
                        filename += GetAllowedExtension(uploadedImage.FileName);

                        // The file goes into the directory of the path
                        // Utils.ReturnPhotoUploadImagePath gives for this album, under the new
                        // name rather than the uploaded one.
                        string tempPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Utils.ReturnPhotoUploadImagePath(albumId)), filename);

                        uploadedImage.SaveAs(tempPath);

                        // The main and thumbnail names both point at the same saved file. The row
                        // is updated before copyAndSaveFile runs, so an exception there returns OK
                        // false with the album already pointing at the new file.
                        album.Filename = filename;
                        album.ThumbFilename = filename;

                        albumRepository.UpdateItem(album);

                        Utils.copyAndSaveFile(tempPath, albumId, filename, false);
                    }
                }

                response.OK = true;
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);
                response.Message = ex.Message;
            }

            return Request.CreateResponse(HttpStatusCode.OK, JsonConvert.SerializeObject(response));

        }

        [HttpPost]
        [DnnAuthorize]
        public HttpResponseMessage GetImages(GetAlbumDefinitionsRequest getAlbumDefinitionsRequest)
        {
            try
            {
                var result = new GetImagesResponse();

                // TotalPages is 1 whenever any photo comes back and 0 otherwise, however many
                // photos there are.
                result.TotalPages = 0;

                // Passes fixed positional arguments to the repository, with only the album id
                // taken from the request. Their meaning is defined by IPhotoRepository.GetAll.
                result.Photos = this.photoRepository.GetAll(0, "DATA", 1000, "", "", "LIKE", "", getAlbumDefinitionsRequest.AlbumId);

                if(result.Photos.Count > 0)
                {
                    result.TotalPages = 1;
                }

                return Request.CreateResponse(HttpStatusCode.OK,  JsonConvert.SerializeObject(result));
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);

                return Request.CreateResponse(HttpStatusCode.OK,  JsonConvert.SerializeObject(""));
            }
        }

        [HttpPost]
        [DnnModuleAuthorize(AccessLevel = SecurityAccessLevel.Edit)]
        public HttpResponseMessage DeleteImage(DeleteImageRequest deleteImageRequest)
        {

            var response = new AddEditResponse();

            try
            {
                response.OK = false;

                // As with album deletion, an unknown FileId deletes nothing and still reports OK
                // true.
                var photo = this.photoRepository.GetItem(deleteImageRequest.FileId);

                if(photo != null)
                {
                    this.photoRepository.DeleteItem(photo);
                }

                response.OK =   true;
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);
                response.Message = ex.Message;
            }

            return Request.CreateResponse(HttpStatusCode.OK, JsonConvert.SerializeObject(response));
        }

        [HttpPost]
        [DnnModuleAuthorize(AccessLevel = SecurityAccessLevel.Edit)]
        public HttpResponseMessage SaveFileImage()
        {
            var response = new AddEditResponse();

            try
            {
                response.OK = false;

                int albumId = 0;
                int fileId = 0;

                string albumIdP = GetStringValueFromRequest("AlbumId");
                string fileIdP = GetStringValueFromRequest("FileId");
                string title = GetStringValueFromRequest("Title");
                string description = GetStringValueFromRequest("Description");

                int.TryParse(albumIdP, out albumId);
                // A missing or non-numeric AlbumId leaves albumId 0, and that value is used
                // unchanged for new photo rows and for the upload directory.
                int.TryParse(fileIdP, out fileId);

                // Every file's type is checked before a photo is stored for the first one.
                for(int f = 0; f < HttpContext.Current.Request.Files.Count; f++)
                {
                    // The returned extension is discarded here. The call matters only for the
                    // exception it throws on a disallowed type, which ends the request before any
                    // row is inserted or any file is written.
                    GetAllowedExtension(HttpContext.Current.Request.Files[f].FileName);
                }

                // An absent or empty FileId creates a photo row with an empty Filename first, so
                // the block below can fill in the first uploaded file's name. A non-numeric FileId
                // leaves fileId 0, saves nothing and still reports OK true.
                if(String.IsNullOrEmpty(fileIdP))
                {
                    var entity = new PhotoInfo
                    {
                        AlbumId = albumId,
                        Title = title,
                        Description = description,
                        UserId = ServiceLocator<IUserController, UserController>.Instance.GetCurrentUserInfo().UserID, 
                        Filename = "",
                        DateAdded = DateTime.Now
                    };

                    photoRepository.InsertItem(entity);

                    fileId = entity.FileId;
                }

                if(fileId > 0)
                {
                    var photo = photoRepository.GetItem(fileId);

                    if(photo != null)
                    {
                        // Title and Description are always overwritten with the posted values,
                        // which are null when the form omits those fields.
                        photo.Title = title;
                        photo.Description = description;

                        this.photoRepository.UpdateItem(photo);
                    }
                    else
                    {
                        throw new InvalidOperationException("Photo not found: " + fileId);
                    }

                    if(HttpContext.Current.Request.Files.Count > 0)
                    {
                        // The first file (i is 0) replaces the file of the photo being created or
                        // edited. Each further file becomes its own new photo row in the same
                        // album, with empty title and description. Example: three files posted
                        // with FileId 12 give photo 12 the first file and insert two new rows for
                        // the other two.
                        int i = 0;

                        for(int f = 0; f < HttpContext.Current.Request.Files.Count; f++)
                        {
                            string filename = Guid.NewGuid().ToString();

                            filename += GetAllowedExtension(HttpContext.Current.Request.Files[f].FileName);

                            string tempPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Utils.ReturnPhotoUploadImagePath(albumId)), filename);

                            HttpContext.Current.Request.Files[f].SaveAs(tempPath);

                            if(i == 0)
                            {
                                photo.Filename = filename;
                                photo.ThumbFilename = filename;

                                this.photoRepository.UpdateItem(photo);
                            }
                            else
                            {
                                var entity = new PhotoInfo
                                {
                                    AlbumId = albumId,
                                    Title = "",
                                    Description = "",
                                    UserId = ServiceLocator<IUserController, UserController>.Instance.GetCurrentUserInfo().UserID, 
                                    DateAdded = DateTime.Now,
                                    Filename = filename,
                                    ThumbFilename = filename
                                };

                                photoRepository.InsertItem(entity);
                            }

                            // Runs once per uploaded file, after the row for that file has been
                            // written, with the GUID name the row now holds.
                            Utils.copyAndSaveFile(tempPath, albumId, filename, false);

                            i++;
                        }
                    }


                }



                response.OK = true;
            }
            catch(Exception ex)
            {
                Exceptions.LogException(ex);
                response.Message = ex.Message;
            }

            return Request.CreateResponse(HttpStatusCode.OK, JsonConvert.SerializeObject(response));
        }

        #region Private Methods

        private static int GetIntValueFromRequest(string propertyName)
        {
            // Returns -1 for a missing or empty field. A value that is present but not numeric
            // makes Convert.ToInt32 throw a FormatException instead.
            return !string.IsNullOrEmpty(HttpContext.Current.Request.Form[propertyName]) ? Convert.ToInt32(HttpContext.Current.Request.Form[propertyName]) : -1;
        }

        private static string GetStringValueFromRequest(string propertyName)
        {
            // The Form NameValueCollection indexer returns null for a field that was not posted.
            // Callers treat null and empty alike through IsNullOrEmpty and TryParse.
            return HttpContext.Current.Request.Form[propertyName];
        }

        private static string GetAllowedExtension(string fileName)
        {
            // Returns the extension with its leading dot and original case, e.g. ".JPG" for
            // "Beach.JPG". An empty extension skips the whitelist check and comes back as is,
            // while any non-empty extension the host whitelist rejects throws
            // InvalidOperationException.
            string extension = System.IO.Path.GetExtension(fileName);

            if(!string.IsNullOrEmpty(extension) && !DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(extension))
            {
                throw new InvalidOperationException("File type not allowed: " + extension);
            }

            return extension;
        }

        private IFolderInfo GetFolder(string path)
        {
            // Returns the folder at path in the current portal, creating it through the folder
            // manager when it does not exist yet.
            if(this.folderManager.FolderExists(this.PortalSettings.PortalId, path))
                return this.folderManager.GetFolder(this.PortalSettings.PortalId, path);

            return this.folderManager.AddFolder(this.PortalSettings.PortalId, path);
        }
        #endregion
    }
}
