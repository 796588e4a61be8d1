/*
 * Implements six HTTP client interfaces with Refit. Each method boxes its arguments into an object
 * array and asks the shared IRequestBuilder for a request function matching the method name and
 * exact parameter type list. It runs that function on the class's HttpClient and awaits the task
 * it returns, cast to the method's declared result. Each class keeps only the HttpClient and
 * IRequestBuilder received by its constructor, plus static Type arrays that are never written
 * after initialisation. Every interface method has two identical bodies: a public method for calls
 * on the class type, and an explicit implementation that interface calls reach, each with its own
 * Type array.
 */
#nullable disable
#pragma warning disable
namespace Refit.Implementation {
    using System;
    using System.Diagnostics;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Net.Http;
    using global::System.Reflection;
    using global::System.Threading.Tasks;
    using global::Refit;
    using global::Meldania.Infrastructure.Structures;
    using global::Meldania.Marketing.ContractsRefitInternalGenerated;
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    static class Generated
    {
        /// <summary>
        /// Runs once when the module loads, before other code in it is touched. The body is empty;
        /// what matters is the DynamicDependency attribute, which tells the trimmer to keep every
        /// member of Generated, including the nested client classes that are reached only by
        /// reflection and would otherwise be removed from a trimmed build.
        /// </summary>
        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(global::Refit.Implementation.Generated))]
        public static void Initialize() {
        }
        /// <summary>
        /// Client class for the data API. Its name joins the interface's namespace and name with
        /// the dots removed, and Refit composes the same name at runtime to find the implementation
        /// under Generated. Renaming this class or the interface without the other makes that
        /// lookup fail. The attributes keep it out of coverage figures, let the debugger step over
        /// it and hide it from editor completion.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class MeldaniaMarketingContractsMarketoDataIMarketoDataApi : global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            /// <summary>
            /// Shared by every call on this instance. It turns a method name and parameter types
            /// into a function that builds and sends the HTTP request, reading the interface
            /// method's Refit attributes for the route, verb and parameter binding.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            
            /// <summary>
            /// Parameter types for the public GetApiCallLogs, in declaration order: start date, end
            /// date, page number, page size, token. Refit matches these against the interface
            /// method exactly, so a changed parameter type or order on the interface must be
            /// mirrored here, or the lookup finds no method.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::System.DateTimeOffset), typeof(global::System.DateTimeOffset), typeof(int), typeof(int), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// Same contents as the array above but a separate instance, used by GetExportHistory.
            /// The two methods share a signature and are told apart only by the name passed with
            /// the array.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::System.DateTimeOffset), typeof(global::System.DateTimeOffset), typeof(int), typeof(int), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// For GetLeadsByEmailAddress: a string and the token. CancellationToken must be in the
            /// list because it is part of the interface signature, even though Refit hands the
            /// token to the send call rather than putting it into the request.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// Declared types are matched, not runtime types. The entry is
            /// IReadOnlyList&lt;int&gt;, so a caller passing a List&lt;int&gt; still resolves,
            /// while changing this entry to List&lt;int&gt; would no longer match the interface
            /// method.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::System.Collections.Generic.IReadOnlyList<int>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// For GetActivitiesByLeadIdsAfter: the id list, the cutoff instant as a
            /// DateTimeOffset, then the token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::System.Collections.Generic.IReadOnlyList<int>), typeof(global::System.DateTimeOffset), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// For DeleteExportHistoryEntry: the int id and the token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(int), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// The three deduplication methods each take only a token, so each gets its own
            /// one-element array, and the method names alone distinguish them.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// This array and the ones up to typeParameters16 repeat the unnumbered array and
            /// arrays 0 to 7 entry for entry, in the same method order, for the explicit interface
            /// implementations further down. Being static and shared by all threads, none of them
            /// may be modified.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(global::System.DateTimeOffset), typeof(global::System.DateTimeOffset), typeof(int), typeof(int), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(global::System.DateTimeOffset), typeof(global::System.DateTimeOffset), typeof(int), typeof(int), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[] { typeof(global::System.Collections.Generic.IReadOnlyList<int>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Pairs with the explicit GetActivitiesByLeadIdsAfter and keeps the list, instant,
            /// token order.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters12 = new global::System.Type[] { typeof(global::System.Collections.Generic.IReadOnlyList<int>), typeof(global::System.DateTimeOffset), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters13 = new global::System.Type[] { typeof(int), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters14 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters15 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Last of the three token-only arrays, serving the explicit deduplication methods.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters16 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// The (HttpClient, IRequestBuilder) shape is what Refit calls when it creates a client
            /// for the interface. Every request from this instance goes through the given
            /// HttpClient and its handlers.
            /// </summary>
            public MeldaniaMarketingContractsMarketoDataIMarketoDataApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Both references are kept for the instance's lifetime and never replaced. Nothing
                // is validated, so a null builder surfaces only when a method first calls it.
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            /// <inheritdoc />
            public async Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfApiCallLogEntries> GetApiCallLogs(global::System.DateTimeOffset startDate, global::System.DateTimeOffset endDate, int pageNumber, int pageSize, global::System.Threading.CancellationToken cancellationToken)
            {
                // Arguments go in the same order as the Type array, and value types such as the
                // two DateTimeOffsets and two ints are boxed. For example, startDate, endDate, 2,
                // 50, token becomes a five-element array whose index 2 holds page number 2 and
                // index 3 the page size 50.
                var ______arguments = new object[] { startDate, endDate, pageNumber, pageSize, cancellationToken };
                // The function is built on every call and not kept in a field. Refit finds the
                // interface method by the name GetApiCallLogs plus this array, and fails if none
                // matches.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetApiCallLogs", ______typeParameters);
                // The object returned is the task Refit started, cast back to the task type the
                // interface method declares. With a plain result type, a non-success status is
                // raised as an exception from this await. ConfigureAwait(false) keeps the
                // continuation off the caller's synchronization context.
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfApiCallLogEntries>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfExportHistory> GetExportHistory(global::System.DateTimeOffset startDate, global::System.DateTimeOffset endDate, int pageNumber, int pageSize, global::System.Threading.CancellationToken cancellationToken)
            {
                // Same argument layout as GetApiCallLogs: start, end, page number, page size,
                // token.
                var ______arguments = new object[] { startDate, endDate, pageNumber, pageSize, cancellationToken };
                // Uses typeParameters0; the name GetExportHistory, not the types, separates this
                // lookup from the call-log one.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetExportHistory", ______typeParameters0);
                // The response body is deserialized into the export history type by the content
                // serializer configured for the client.
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfExportHistory>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfLeads> GetLeadsByEmailAddress(string emailAddress, global::System.Threading.CancellationToken cancellationToken)
            {
                // emailAddress is passed as given. Whether it lands in the path, query or body is
                // set by attributes on the interface method, not here.
                var ______arguments = new object[] { emailAddress, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLeadsByEmailAddress", ______typeParameters1);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfLeads>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfCustomObjectPets> GetPetsByPersonIdsAndPetName(global::System.Collections.Generic.IReadOnlyList<int> personIds, string petName, global::System.Threading.CancellationToken cancellationToken)
            {
                // Order matters: personIds at index 0 and petName at index 1 must line up with the
                // first two Type entries, or the name would be bound to the id list's slot.
                var ______arguments = new object[] { personIds, petName, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPetsByPersonIdsAndPetName", ______typeParameters2);
                // Any exception from sending or deserializing passes straight through this await
                // to the caller.
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfCustomObjectPets>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfActivities> GetActivitiesByLeadIdsAfter(global::System.Collections.Generic.IReadOnlyList<int> leadIds, global::System.DateTimeOffset after, global::System.Threading.CancellationToken cancellationToken)
            {
                // The id list goes in as the same reference the caller passed; the cutoff instant
                // is boxed.
                var ______arguments = new object[] { leadIds, after, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetActivitiesByLeadIdsAfter", ______typeParameters3);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfActivities>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task DeleteExportHistoryEntry(int id, global::System.Threading.CancellationToken cancellationToken)
            {
                // Two arguments, the id and the token, for an interface method that returns a bare
                // Task.
                var ______arguments = new object[] { id, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteExportHistoryEntry", ______typeParameters4);
                // Nothing is returned, but awaiting still matters: a failed request, including a
                // non-success status, surfaces only through this await.
                await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<string> DeduplicateLeads(global::System.Threading.CancellationToken cancellationToken)
            {
                // Only the token is passed, so the request carries nothing from the caller beyond
                // what the interface attributes fix.
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeduplicateLeads", ______typeParameters5);
                // With a string result, Refit hands back the response body as raw text instead of
                // deserializing it.
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<string> DeduplicatePets(global::System.Threading.CancellationToken cancellationToken)
            {
                // Same single-token shape as DeduplicateLeads; only the method name changes the
                // endpoint.
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeduplicatePets", ______typeParameters6);
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<string> DeduplicateActivities(global::System.Threading.CancellationToken cancellationToken)
            {
                // Third token-only call; its own array, typeParameters7, has the same single entry
                // as the previous two.
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeduplicateActivities", ______typeParameters7);
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfApiCallLogEntries> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.GetApiCallLogs(global::System.DateTimeOffset startDate, global::System.DateTimeOffset endDate, int pageNumber, int pageSize, global::System.Threading.CancellationToken cancellationToken)
            {
                // Explicit implementation: calls made through the interface land here rather than
                // on the public method above, because C# maps an interface member to its explicit
                // implementation when both exist. A change to request handling must be made in
                // both bodies to keep them in step.
                var ______arguments = new object[] { startDate, endDate, pageNumber, pageSize, cancellationToken };
                // Pairs with typeParameters8, whose entries equal those of the public method's
                // array.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetApiCallLogs", ______typeParameters8);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfApiCallLogEntries>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfExportHistory> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.GetExportHistory(global::System.DateTimeOffset startDate, global::System.DateTimeOffset endDate, int pageNumber, int pageSize, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface calls for export history come here; the argument order matches the
                // public twin.
                var ______arguments = new object[] { startDate, endDate, pageNumber, pageSize, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetExportHistory", ______typeParameters9);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfExportHistory>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfLeads> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.GetLeadsByEmailAddress(string emailAddress, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface-dispatched lead lookup by email address, using typeParameters10.
                var ______arguments = new object[] { emailAddress, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLeadsByEmailAddress", ______typeParameters10);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfLeads>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfCustomObjectPets> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.GetPetsByPersonIdsAndPetName(global::System.Collections.Generic.IReadOnlyList<int> personIds, string petName, global::System.Threading.CancellationToken cancellationToken)
            {
                // Explicit twin of the pets lookup: ids first, name second, token last.
                var ______arguments = new object[] { personIds, petName, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPetsByPersonIdsAndPetName", ______typeParameters11);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfCustomObjectPets>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfActivities> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.GetActivitiesByLeadIdsAfter(global::System.Collections.Generic.IReadOnlyList<int> leadIds, global::System.DateTimeOffset after, global::System.Threading.CancellationToken cancellationToken)
            {
                // Explicit twin of the activities lookup, with typeParameters12.
                var ______arguments = new object[] { leadIds, after, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetActivitiesByLeadIdsAfter", ______typeParameters12);
                return await ((Task<global::Meldania.Marketing.Contracts.MarketoData.ResponseOfActivities>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.DeleteExportHistoryEntry(int id, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface calls to delete an export history entry arrive here with the id and
                // token.
                var ______arguments = new object[] { id, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteExportHistoryEntry", ______typeParameters13);
                // As in the public delete, failures surface only through this await.
                await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<string> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.DeduplicateLeads(global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of DeduplicateLeads, using typeParameters14.
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeduplicateLeads", ______typeParameters14);
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<string> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.DeduplicatePets(global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of DeduplicatePets, using typeParameters15.
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeduplicatePets", ______typeParameters15);
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<string> global::Meldania.Marketing.Contracts.MarketoData.IMarketoDataApi.DeduplicateActivities(global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of DeduplicateActivities, using typeParameters16.
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeduplicateActivities", ______typeParameters16);
                // The body comes back as a raw string, as for the other deduplication calls.
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Client class for the version interface. It holds the same two references as the data API
        /// class but no static Type arrays, since its only method takes no parameters.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class MeldaniaMarketingContractsMarketoDataIVersionApi : global::Meldania.Marketing.Contracts.MarketoData.IVersionApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            

            /// <summary>
            /// Same constructor shape Refit uses for every client class here.
            /// </summary>
            public MeldaniaMarketingContractsMarketoDataIVersionApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            /// <inheritdoc />
            public async Task<string> GetVersion()
            {
                // An empty argument array. GetVersion has no parameters, not even a cancellation
                // token, so no caller token can cancel the call.
                var ______arguments = new object[] {  };
                // An empty Type array selects the parameterless GetVersion; a new empty array is
                // allocated on each call rather than held in a static field.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetVersion", new global::System.Type[] {  });
                // Returns the response body as plain text.
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<string> global::Meldania.Marketing.Contracts.MarketoData.IVersionApi.GetVersion()
            {
                // Interface calls reach this explicit twin; like the public method, it sends no
                // arguments.
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetVersion", new global::System.Type[] {  });
                return await ((Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Client class for the offer interface. Unlike the data API class, its methods declare
        /// IApiResponse results, so the caller receives status and error details alongside the
        /// content.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class MeldaniaMarketingContractsOffersIOfferApi : global::Meldania.Marketing.Contracts.Offers.IOfferApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            
            /// <summary>
            /// For GetOffersByDate: one request object plus the token. How the object's properties
            /// become query or body values is decided by the interface method's attributes.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.Offers.GetOffersByDateRequest), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// For GetOffersByEmail, shaped like the date lookup but with the email request type.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.Offers.GetOffersByEmailRequest), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// For GetOfferById: a Guid and the token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::System.Guid), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Arrays 3 to 5 repeat arrays 0 to 2 for the explicit implementations.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.Offers.GetOffersByDateRequest), typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.Offers.GetOffersByEmailRequest), typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.Guid), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Stores the client and builder used by all six method bodies; neither is checked for
            /// null.
            /// </summary>
            public MeldaniaMarketingContractsOffersIOfferApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            /// <inheritdoc />
            public async Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>> GetOffersByDate(global::Meldania.Marketing.Contracts.Offers.GetOffersByDateRequest getOffersByDateRequest, global::System.Threading.CancellationToken cancellationToken)
            {
                // The request object is passed whole at index 0; a null request is not rejected
                // here and goes to Refit as is.
                var ______arguments = new object[] { getOffersByDateRequest, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetOffersByDate", ______typeParameters0);
                // With IApiResponse as the result, a non-success status does not throw on await.
                // The error sits in the response object, and the caller must check it before
                // reading the page of offer summaries.
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>> GetOffersByEmail(global::Meldania.Marketing.Contracts.Offers.GetOffersByEmailRequest getOffersByEmailRequest, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { getOffersByEmailRequest, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetOffersByEmail", ______typeParameters1);
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferDetail>> GetOfferById(global::System.Guid offerId, global::System.Threading.CancellationToken cancellationToken)
            {
                // The Guid offerId is boxed into slot 0.
                var ______arguments = new object[] { offerId, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetOfferById", ______typeParameters2);
                // Returns the wrapped offer detail; a not-found status comes back inside the
                // wrapper rather than as an exception.
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferDetail>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>> global::Meldania.Marketing.Contracts.Offers.IOfferApi.GetOffersByDate(global::Meldania.Marketing.Contracts.Offers.GetOffersByDateRequest getOffersByDateRequest, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface calls to GetOffersByDate come here and use typeParameters3.
                var ______arguments = new object[] { getOffersByDateRequest, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetOffersByDate", ______typeParameters3);
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>> global::Meldania.Marketing.Contracts.Offers.IOfferApi.GetOffersByEmail(global::Meldania.Marketing.Contracts.Offers.GetOffersByEmailRequest getOffersByEmailRequest, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of the email lookup, with typeParameters4.
                var ______arguments = new object[] { getOffersByEmailRequest, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetOffersByEmail", ______typeParameters4);
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.Offers.OfferSummary>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferDetail>> global::Meldania.Marketing.Contracts.Offers.IOfferApi.GetOfferById(global::System.Guid offerId, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of the id lookup, with typeParameters5; the Guid is boxed here
                // too.
                var ______arguments = new object[] { offerId, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetOfferById", ______typeParameters5);
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferDetail>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Client class for the offer metric interface, with one method that takes a configuration
        /// and one that takes nothing.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class MeldaniaMarketingContractsOffersIOfferMetricApi : global::Meldania.Marketing.Contracts.Offers.IOfferMetricApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            
            /// <summary>
            /// For GetHomeDashboard: the configuration object and the token. Array 1 below holds
            /// the same types for the explicit twin.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeConfiguration), typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeConfiguration), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Constructor shape shared with the other client classes.
            /// </summary>
            public MeldaniaMarketingContractsOffersIOfferMetricApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeAggregation>> GetHomeDashboard(global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeConfiguration configuration, global::System.Threading.CancellationToken cancellationToken)
            {
                // The configuration object travels at index 0 and the token at index 1.
                var ______arguments = new object[] { configuration, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetHomeDashboard", ______typeParameters0);
                // The dashboard aggregation arrives wrapped in IApiResponse, so failed statuses
                // are inspected on the result rather than caught.
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeAggregation>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricFilterOptions>> GetFilterOptions()
            {
                // GetFilterOptions takes nothing, so both arrays are empty and no token can cancel
                // the call.
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetFilterOptions", new global::System.Type[] {  });
                // The filter options are read from the body by the configured serializer and
                // returned inside the wrapper.
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricFilterOptions>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeAggregation>> global::Meldania.Marketing.Contracts.Offers.IOfferMetricApi.GetHomeDashboard(global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeConfiguration configuration, global::System.Threading.CancellationToken cancellationToken)
            {
                // Explicit twin of GetHomeDashboard, reached by interface calls.
                var ______arguments = new object[] { configuration, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetHomeDashboard", ______typeParameters1);
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricHomeAggregation>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricFilterOptions>> global::Meldania.Marketing.Contracts.Offers.IOfferMetricApi.GetFilterOptions()
            {
                // Explicit twin of GetFilterOptions; it also builds its empty Type array on each
                // call.
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetFilterOptions", new global::System.Type[] {  });
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.Offers.OfferMetricFilterOptions>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Client class for the business critical failure interface, with a single lookup by id.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class MeldaniaMarketingContractsMeldaniaWSIBusinessCriticalFailureApi : global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessCriticalFailureApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            
            /// <summary>
            /// For GetById: an int id and the token. Array 1 holds the same for the explicit twin.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(int), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(int), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Stores the two references used by both GetById bodies.
            /// </summary>
            public MeldaniaMarketingContractsMeldaniaWSIBusinessCriticalFailureApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.BusinessCriticalFailure>> GetById(int id, global::System.Threading.CancellationToken cancellationToken)
            {
                // The id is boxed at index 0; any int, including zero or a negative value, is
                // forwarded unchecked.
                var ______arguments = new object[] { id, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetById", ______typeParameters0);
                // Returns the failure record wrapped in IApiResponse, so a missing record shows up
                // as a status on the wrapper.
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.BusinessCriticalFailure>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.BusinessCriticalFailure>> global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessCriticalFailureApi.GetById(int id, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface calls to GetById land here with typeParameters1.
                var ______arguments = new object[] { id, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetById", ______typeParameters1);
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.BusinessCriticalFailure>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Client class for the dashboard interface: two count queries and two paged list queries,
        /// each taking one request object and a token.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class MeldaniaMarketingContractsMeldaniaWSIBusinessDashboardApi : global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessDashboardApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            
            /// <summary>
            /// Request type for ErrorsByDay. Each of the four methods has its own request type, so
            /// their arrays differ in the first entry and the lookup stays unambiguous.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayRequest), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// Request type for the paged per-day list.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListRequest), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// Request type for counts by controller action and day.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayRequest), typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// Request type for the paged list by controller action and day.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListRequest), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Arrays 4 to 7 repeat arrays 0 to 3, in the same method order, for the explicit
            /// implementations.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayRequest), typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListRequest), typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayRequest), typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListRequest), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Keeps the client and builder shared by all eight method bodies.
            /// </summary>
            public MeldaniaMarketingContractsMeldaniaWSIBusinessDashboardApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayCountResponse>> ErrorsByDay(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                // Each dashboard method sends its request object at index 0 and the token at index
                // 1.
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByDay", ______typeParameters0);
                // Per-day counts come back wrapped, and callers check the wrapper for success.
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayCountResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListResponseItem>>> ErrorsByDayList(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByDayList", ______typeParameters1);
                // A page of per-day list items wrapped in IApiResponse; the page type is the
                // OffsetDataPage structure imported at the top.
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListResponseItem>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayCountResponse>> ErrorsByControllerActionDay(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByControllerActionDay", ______typeParameters2);
                // Counts grouped by controller action and day, wrapped in IApiResponse.
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayCountResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListResponseItem>>> ErrorsByControllerActionDayList(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByControllerActionDayList", ______typeParameters3);
                // Paged list items grouped by controller action and day, wrapped in IApiResponse.
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListResponseItem>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayCountResponse>> global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessDashboardApi.ErrorsByDay(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of ErrorsByDay, with typeParameters4.
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByDay", ______typeParameters4);
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayCountResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListResponseItem>>> global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessDashboardApi.ErrorsByDayList(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of ErrorsByDayList, with typeParameters5.
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByDayList", ______typeParameters5);
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByDayListResponseItem>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayCountResponse>> global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessDashboardApi.ErrorsByControllerActionDay(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of ErrorsByControllerActionDay, with typeParameters6.
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByControllerActionDay", ______typeParameters6);
                return await ((Task<IApiResponse<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayCountResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListResponseItem>>> global::Meldania.Marketing.Contracts.MeldaniaWS.IBusinessDashboardApi.ErrorsByControllerActionDayList(global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListRequest request, global::System.Threading.CancellationToken cancellationToken)
            {
                // Interface twin of ErrorsByControllerActionDayList, with typeParameters7; the
                // last of the eight bodies here that must stay in step.
                var ______arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ErrorsByControllerActionDayList", ______typeParameters7);
                return await ((Task<IApiResponse<OffsetDataPage<global::Meldania.Marketing.Contracts.MeldaniaWS.ErrorsByControllerActionDayListResponseItem>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore
#nullable restore
