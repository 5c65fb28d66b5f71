using System;
using System.Collections.Generic;
using System.Xml;

using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// Static helpers for locations under /+LF/location: lookup by id uses an id query, lookup by
    /// name uses a path segment.
    /// </summary>
    public static class Location
    {
        /// <summary>
        /// Create a new location on the server based on the parameters.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="info">The information about the location.</param>
        /// <param name="autoRename">Indicates whether the server should automaitcally rename the location on a name conflict.
        /// </param>
        /// <param name="session">The session to create the location in.</param>
        /// <returns>The newly created LocationInfo.</returns>
        public static LocationInfo Create(LocationInfo info, bool autoRename, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }


            // The caller's object is copied, so the caller's info is never changed or bound to the
            // session.
            LocationInfo newInfo = new LocationInfo(info);
            newInfo.mySession = session;

            if (autoRename)
            {
                bool shouldRetry = true;
                int i = 0;

                while (shouldRetry)
                {
                    try
                    {
                        newInfo.Save();
                        shouldRetry = false;
                    }
                    catch (ObnevioRepositoryException e)
                    {
                        // Error 9198 is treated as a name conflict; every other error goes to the
                        // caller unchanged.
                        if (e.ErrorCode == 9198)
                        {
                            // Candidate names come from the original name with an increasing
                            // counter and a 255 limit; the loop has no retry cap and ends only on
                            // success or on another error.
                            newInfo.Name = LFUtil.GetCandidateName(info.Name,
                                ++i, 255);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                newInfo.Save();
            }

            return newInfo;
        }

        /// <summary>
        /// Update an existing location with the provided information. The ID of the location is specified in 
        /// <paramref name="locationId"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">The argument "info" is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The locationId is invalid (less than 1).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationId">The id of the location to update.</param>
        /// <param name="info">The information to update the location to.</param>
        /// <param name="session">The session to update the location in.</param>
        public static void Update(int locationId, LocationInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Ids start at 1; 0 and negative values are refused before any request is made.
            if(locationId<1) {
				throw new System.ArgumentOutOfRangeException("locationId");
			}
			if(info==null) {
				throw new System.ArgumentNullException("info");
			}
			if(session==null) {
				throw new System.ArgumentNullException("session");
			}

            // PUT to the location's own URI; the server response is not read back into info.
            SaveToServer(info, GetUri(locationId), false, session);
        }

        /// <summary>
        /// Update an existing location with the provided information. The name of the location is specified in 
        /// <paramref name="locationName"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="ArgumentException">The locationName is invalid (does not conform to normal naming rules).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided name.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationName">The name of the location to update.</param>
        /// <param name="info">The information to update the location to.</param>
        /// <param name="session">The session to update the location in.</param>
        public static void Update(string locationName, LocationInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // An empty name is refused because it would address the collection root rather than a
            // location.
            if(string.IsNullOrEmpty(locationName)) {
				throw new System.ArgumentException(Properties.Resources.EIC_INVALID_NAME, "locationName");
			}
			if(info==null) {
				throw new System.ArgumentNullException("info");
			}
			if(session==null) {
				throw new System.ArgumentNullException("session");
			}

            SaveToServer(info, GetUri(locationName), false, session);
        }

        /// <summary>
        /// Delete an existing location. The ID of the location is specified in <paramref name="locationId"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The locationId is invalid (less than 1).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationId">The id of the location to delete.</param>
        /// <param name="session">The session to delete the location in.</param>
        public static void Delete(int locationId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (locationId < 1)
            {
                throw new System.ArgumentOutOfRangeException("locationId");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            DeleteFromServer(GetUri(locationId), session);
        }

        /// <summary>
        /// Delete an existing location. The name of the location is specified in <paramref name="locationName"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="ArgumentException">The locationName is invalid (does not conform to normal naming rules).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided name.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationName">The name of the location to delete.</param>
        /// <param name="session">The session to delete the location in.</param>
        public static void Delete(string locationName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (string.IsNullOrEmpty(locationName))
            {
                throw new System.ArgumentException(Properties.Resources.EIC_INVALID_NAME, "locationName");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            DeleteFromServer(GetUri(locationName), session);
        }

        /// <summary>
        /// Gets information about an existing location. The id of the location is specified in
        /// <paramref name="locationId"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">The argument "session" is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The locationId is invalid (less than 1).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationId">The id of the location to get information from.</param>
        /// <param name="session">The session to communicate with the server.</param>
        /// <returns>Information about the location.</returns>
        public static LocationInfo GetInfo(int locationId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (locationId < 1)
            {
                throw new System.ArgumentOutOfRangeException("locationId");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            LocationInfo info = new LocationInfo(locationId, session);
            // Refresh(false) discards any local state and fills every field from the server.
            info.Refresh(false);

            return info;
        }

        /// <summary>
        /// Gets information about an existing location. The name of the location is specified in
        /// <paramref name="locationName"/>.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">The argument "session" is null.</exception>
        /// <exception cref="ArgumentException">The locationName is invalid (does not conform to normal naming rules).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided name.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationName">The name of the location to get information from.</param>
        /// <param name="session">The session to communicate with the server.</param>
        /// <returns>Information about the location.</returns>
        public static LocationInfo GetInfo(string locationName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (string.IsNullOrEmpty(locationName))
            {
                throw new System.ArgumentException(Properties.Resources.EIC_INVALID_NAME, "locationName");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            LocationInfo info = new LocationInfo(locationName, session);
            info.Refresh(false);

            return info;
        }

        /// <summary>
        /// Enumerate all top-level locations the session has permissions to view.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">The "session" argument is null.</exception>
        /// <exception cref="ArgumentException">The list is not of the expected size</exception>
        /// <exception cref="InvalidOperationException">The reader has been closed.</exception>
        /// <exception cref="FormatException">Could not successfully parse the information from the server.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="session">The session to enumerate locations from.</param>
        /// <returns>A reader that enumerates the top-level locations the session has permission to view.</returns>
        public static LocationInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            return new LocationInfoReader(GetUri(), session);
        }

        /// <summary>
        /// Gets the value of all properties of a location.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The locationId is invalid (less than 1).</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationId">The id of the location to get property values from.</param>
        /// <param name="session">The session to communicate with the server.</param>
        /// <returns>A dictionary of all property names and there values.</returns>
        public static Dictionary<string, string> GetProperties(int locationId, ISession session)
        {
            if (locationId < 1)
            {
                throw new System.ArgumentOutOfRangeException("locationId");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            // Passing null as the name list asks for all properties, which is why the other
            // overload refuses an empty list.
            return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(locationId), null, session);
        }

        /// <summary>
        /// Gets the value of a specified group of properties.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The locationId is invalid (less than 1).</exception>
        /// <exception cref="ArgumentException">One or more properties in the list are invalid or unsupported.</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationId">The id of the location to get property values from.</param>
        /// <param name="propertyNames">A list of properties to get values for.</param>
        /// <param name="session">The session to communicate with the server.</param>
        /// <returns>A dictionary of property names and their corresponding values.</returns>
        public static Dictionary<string, string> GetProperties(int locationId, IList<string> propertyNames, ISession session)
        {
            if (locationId < 1)
            {
                throw new System.ArgumentOutOfRangeException("locationId");
            }
            if (propertyNames == null)
            {
                throw new System.ArgumentNullException("propertyNames");
            }
            if (propertyNames.Count == 0)
            {
                throw new System.ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(locationId), propertyNames, session);
        }

        /// <summary>
        /// Set/Remove the value of properties of a location on the server.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">The "session" argument is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The locationId is invalid (less than 1).</exception>
        /// <exception cref="ArgumentException">One or more properties in the list are invalid or unsupported.</exception>
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="locationId">The id of the location to get property values from.</param>
        /// <param name="toSet">The properties to set.</param>
        /// <param name="toRemove">The properties to remove.</param>
        /// <param name="session">The session to communicate with the server.</param>
        public static void SetProperties(int locationId, IDictionary<string, string> toSet,
            IList<string> toRemove, ISession session)
        {
            if (locationId < 1)
            {
                throw new System.ArgumentOutOfRangeException("locationId");
            }
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            // With nothing to set or remove, no request is sent.
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
            {
                return;
            }

            RepositoryObjectProperty.SendProppatchRequest(GetUri(locationId), toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the value of all extended properties of the repository.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="session">The session to communicate with the server.</param>
        /// <returns>A list of extended property properties and values.</returns>
        public static List<PropResponse> GetExtendedProperties(ISession session)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            // These requests go to the collection root, not to any one location.
            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), null, session);
        }

        /// <summary>
        /// Gets the information about how to get value of each of the specified extended properties.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        /// <exception cref="ArgumentException">The list of property names is empty.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="propertyNames">The list of extended properties to get information about.</param>
        /// <param name="session">The session to communicate with the server.</param>
        /// <returns>A list of extended property names and corresponding instructions on how to get their values.</returns>
        public static List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (propertyNames == null)
            {
                throw new System.ArgumentNullException("propertyNames");
            }
            if (propertyNames.Count == 0)
            {
                throw new System.ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }

            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), propertyNames, session);
        }

        /// <summary>
        /// Staticly populates a LocationInfo object from the server.
        /// </summary>
        ///
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="info">The <code> LocationInfo </code> object to populate.</param>
        /// <param name="uri">The URI to the location to get information from.</param>
        /// <param name="session">The session to communicate with the server.</param>
        internal static void GetFromServer(LocationInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                // The GET sends a content type even though it has no body.
                request.ContentType = "application/xml; charset=\"utf-8\"";

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    // If there is no location element, info is returned unchanged without an
                    // error.
                    if (reader.ReadToFollowing("location", "http://obnevio.com/namespaces/cr/"))
                    {
                        info.FromXml(reader);
                    }
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Physically sends a "PUT" -or- a "POST" request to the server to create or modify a location.
        /// </summary>
        ///
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="info">The <code> LocationInfo </code> object to use to create or modify the location.</param>
        /// <param name="uri">The URI to the location to modify or for parent-location when creating.</param>
        /// <param name="isCreate">Whether a location is being created or modified.</param>
        /// <param name="session">The session in which to create the location.</param>
        internal static void SaveToServer(LocationInfo info, HttpUrl uri, bool isCreate, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // POST creates under the parent URI; PUT replaces the location at the URI.
                request.Method = isCreate ? "POST" : "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter dataWriter = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(dataWriter);
                // The writer must be closed before SendRequest so the XML is flushed to the
                // request stream.
                dataWriter.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Both 200 and 201 count as success, since create and update may answer
                    // differently.
                    if (response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // Only a create reads the body back, to pick up values the server assigned,
                    // such as the new id.
                    if (isCreate)
                    {
                        XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                        if (reader.ReadToFollowing("location", "http://obnevio.com/namespaces/cr/"))
                        {
                            info.FromXml(reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Physically sends a "DELETE" request to the server to delete a location.
        /// </summary>
        ///
        /// <exception cref="UploadErrorException">There is no existing location with the provided ID.</exception>
        /// <exception cref="MalformedDataException">Could not successfully parse the server's response.
        /// </exception>
        /// <exception cref="NoConnectionException">The session is not connected to the server.</exception>
        /// <exception cref="UploadErrorException">Information could not be uploaded to the server.</exception>
        /// <exception cref="ServerOperationException">Error occurred on server when attempting to retrieve information.
        /// </exception>
        /// <exception cref="ConnectionFailureException">Could not successfully connect to server.</exception>
        /// <exception cref="UnauthorizedAccessException">The session does not have the required access.</exception>
        /// <exception cref="ObnevioRepositoryException">Other repository exceptions.</exception>
        /// <param name="uri">The URI identifying the location to be deleted.</param>
        /// <param name="session">The session on which to delete the location.</param>
        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 counts as success for a delete; 204 and other 2xx codes are treated
                    // as errors.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/location");
        }

        internal static HttpUrl GetUri(int locationId)
        {
            HttpUrl uri = new HttpUrl("/+LF/location");

            // Lookup by id goes through a query parameter, so the path stays the same for every
            // id.
            uri.InsertQuery("id", locationId);

            return uri;
        }

        internal static HttpUrl GetUri(string locationName)
        {
            HttpUrl uri = new HttpUrl("/+LF/location");
            // The name is added as a path segment; any encoding is left to HttpUrl.
            uri.AddPathComponent(locationName);

            return uri;
        }
    }
}
