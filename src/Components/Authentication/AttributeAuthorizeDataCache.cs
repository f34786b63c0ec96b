/*
 * Looks up, once per type, the authorization attributes on a type, inherited ones included, and
 * keeps the answer in a shared concurrent dictionary. GetAuthorizeDataForType returns the cached
 * entry on a hit. On a miss it calls ComputeAuthorizeDataForType and stores the result, null
 * included. If two callers miss at once, both may compute, and the later indexer store overwrites
 * the earlier one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;

namespace B2BAdmin50.Components.Authentication
{
    internal static class AttributeAuthorizeDataCache
    {
        private static readonly ConcurrentDictionary<Type, IAuthorizeData[]> Cache = new();

        public static IAuthorizeData[]? GetAuthorizeDataForType(Type type)
        {
            if (!Cache.TryGetValue(type, out var authorizeDatas))
            {
                authorizeDatas = ComputeAuthorizeDataForType(type);
                Cache[type] = authorizeDatas;
            }
            return authorizeDatas;
        }

        private static IAuthorizeData[]? ComputeAuthorizeDataForType(Type type)
        {
            // Allow Anonymous skips all authorization
            var attributes = type.GetCustomAttributes(inherit: true);
            List<IAuthorizeData>? authorizeDataList = null;
            for (var i = 0; i < attributes.Length; i++)
            {
                // Anonymous access overrides any authorize attributes already collected. A null
                // return therefore means either anonymous access or that no IAuthorizeData
                // attribute exists.
                if (attributes[i] is Microsoft.AspNetCore.Authorization.IAllowAnonymous)
                {
                    return null;
                }

                if (attributes[i] is IAuthorizeData authorizeData)
                {
                    if (authorizeDataList == null)
                    {
                        authorizeDataList = new List<IAuthorizeData>();
                    }

                    authorizeDataList.Add(authorizeData);
                }
            }

            return authorizeDataList?.ToArray();
        }
    }
}
