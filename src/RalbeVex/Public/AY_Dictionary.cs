/*
 * Answers word queries from a tab-separated definitions file that is read once from Resources into
 * a map keyed by trimmed, lower-cased word. QueryWord uses a result cached by PreloadWords when
 * there is one; otherwise it calls LookUp, which loads the file on first use through
 * LoadDefinitions and wraps the word's definitions in a single group. The callback runs before
 * QueryWord returns.
 */
using System;
using System.Collections.Generic;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// Word definitions from the dictionary file Resources/Dictionary/en: one definition a line,
    /// "word&lt;TAB&gt;part of speech&lt;TAB&gt;definition", lines starting with # are comments.
    /// Words are matched without regard to case. A query answers at once.
    /// </summary>
    public static class AY_Dictionary
    {
        private const string logTag = "dictionary";
        private const string DICTIONARY_PATH = "Dictionary/en";

        /// <summary>
        /// Null until the file has been read once; after that LoadDefinitions returns at once and
        /// every lookup reuses this map. Each list holds one word's definitions in file order.
        /// </summary>
        private static Dictionary<string, List<AY_WordDefinition>> definitions;
        /// <summary>
        /// Results computed ahead of time by PreloadWords, keyed by the lower-cased word; QueryWord
        /// prefers these to a fresh lookup.
        /// </summary>
        private static Dictionary<string, AY_QueryWordDetail> preloadedDetails = new Dictionary<string, AY_QueryWordDetail>();

        /// <summary>
        /// Looks the words up ahead of their queries.
        /// </summary>
        public static void PreloadWords(string[] words)
        {
            foreach (string word in words)
            {
                // The key is lower-cased but not trimmed, and a word already cached is not looked
                // up again. So " Run" is stored under " run", and a later query for "run" misses
                // this cache and falls back to LookUp.
                if (!string.IsNullOrEmpty(word) && !preloadedDetails.ContainsKey(word.ToLowerInvariant()))
                {
                    preloadedDetails[word.ToLowerInvariant()] = LookUp(word);
                }
            }
        }

        public static void QueryWord(string word, Action<AY_QueryWordDetail> callback)
        {
            AY_GTA.TrackeventDictionaryQuery(word);
            AY_QueryWordDetail detail;
            // An empty word skips the cache, and LookUp reports it as QueryWordEmpty.
            if (string.IsNullOrEmpty(word) || !preloadedDetails.TryGetValue(word.ToLowerInvariant(), out detail))
            {
                detail = LookUp(word);
            }
            AY_DebugForAY.Log(logTag, "QueryWord " + word + ": " + detail.queryWordStatus);
            if (callback != null)
                callback(detail);
        }

        private static AY_QueryWordDetail LookUp(string word)
        {
            AY_QueryWordDetail detail = new AY_QueryWordDetail();
            // If the file can't be read, definitions stays null, so the next lookup tries to load
            // it again.
            if (!LoadDefinitions())
            {
                detail.queryWordStatus = AY_QueryWordStatus.QueryFailed;
                return detail;
            }
            List<AY_WordDefinition> wordDefinitions;
            // An unknown word gets the same QueryWordEmpty status as empty input. The query is
            // trimmed and lower-cased like the file's keys, so " Run " matches "run".
            if (string.IsNullOrEmpty(word) || !definitions.TryGetValue(word.Trim().ToLowerInvariant(), out wordDefinitions))
            {
                detail.queryWordStatus = AY_QueryWordStatus.QueryWordEmpty;
                return detail;
            }
            AY_QueryWordDefinition group = new AY_QueryWordDefinition();
            // All of the word's definitions go into one group, in the order the file lists them.
            group.wordDefinitions = wordDefinitions.ToArray();
            detail.queryWordDefinitions = new AY_QueryWordDefinition[] { group };
            detail.queryWordStatus = AY_QueryWordStatus.QuerySucceed;
            return detail;
        }

        private static bool LoadDefinitions()
        {
            if (definitions != null)
            {
                return true;
            }
            string text = AY_File.ReadFromResources(DICTIONARY_PATH);
            if (text == null)
            {
                AY_DebugForAY.Log(logTag, "no dictionary at " + DICTIONARY_PATH);
                return false;
            }
            definitions = new Dictionary<string, List<AY_WordDefinition>>();
            foreach (string line in text.Split('\n'))
            {
                // The '#' test runs before '\r' is trimmed. A blank Windows-style line "\r" gets
                // past this check and is dropped by the field count below.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.TrimEnd('\r').Split('\t');
                // Lines with fewer than two tabs are skipped, and fields after the third are
                // ignored.
                if (parts.Length < 3)
                {
                    continue;
                }
                // For example, "Run\tverb\tto move fast" is stored under "run" with part of speech
                // "verb". The part of speech and the definition are kept untrimmed, and a repeated
                // word adds to its existing list.
                string key = parts[0].Trim().ToLowerInvariant();
                if (!definitions.ContainsKey(key))
                {
                    definitions[key] = new List<AY_WordDefinition>();
                }
                AY_WordDefinition definition = new AY_WordDefinition();
                definition.partOfSpeech = parts[1];
                definition.wordDefinition = parts[2];
                definitions[key].Add(definition);
            }
            return true;
        }
    }
}
