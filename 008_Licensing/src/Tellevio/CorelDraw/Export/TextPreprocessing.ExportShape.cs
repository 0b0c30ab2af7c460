/*
 * Exports one text shape from a document handled only through late binding, after filters decide
 * whether the shape qualifies. ExportShape reads settings, unlocks or makes the shape editable if
 * allowed, rewrites characters and a marker string, then saves the shape to a per-shape file and
 * retries until the saved text matches the text it expects. All member access goes through
 * GetMemberOf, SetMemberOf and InvokeMemberOf. These compile C# runtime-binder call sites once per
 * operation key and keep them in a shared static cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using StringTable = StringResources.StringTable;
using Microsoft.CSharp.RuntimeBinder;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.Export
{
    public partial class TextPreprocessing
    {
        /// <summary>
        /// Static, so every instance shares it; keys are built by the three helpers below, and
        /// ConcurrentDictionary keeps one delegate per key even if several threads race on
        /// GetOrAdd.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Func<object[], object>> DynamicOperations = new ConcurrentDictionary<string, Func<object[], object>>();

        /// <summary>
        /// Returns early, with nothing exported, when the shape's text is empty or the shape fails
        /// the layer, editable or lock filters; otherwise it adds one ExportedShape to
        /// exportedShapes or throws.
        /// </summary>
        private void ExportShape(object doc, object oshape, int page, Reporting forCountTextReport)
        {
            string textMember = StringTable.KqT1ttjTA(1174);
            string contentMember = StringTable.KqT1ttjTA(1154);
            string layerMember = StringTable.KqT1ttjTA(1198);
            string nameMember = StringTable.KqT1ttjTA(1186);
            string editableMember = StringTable.KqT1ttjTA(1212);
            string layerLockMember = StringTable.KqT1ttjTA(1230);
            string lockedMember = StringTable.KqT1ttjTA(1250);
            string replaceMember = StringTable.KqT1ttjTA(1360);
            string replaceOptionName = StringTable.KqT1ttjTA(1378);

            if (string.IsNullOrEmpty((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember)))
            {
                return;
            }
            if (SettingsContainer.Instance.ExportOnlyFromLayer)
            {
                string layerName = SettingsContainer.Instance.LayerName;
                if (layerName != (string)(dynamic)GetMemberOf(GetMemberOf(oshape, layerMember), nameMember))
                {
                    return;
                }
            }
            // With ExportNotEditable off, a shape is skipped if either its layer or the shape
            // itself reports editableMember as false.
            if (!SettingsContainer.Instance.ExportNotEditable && (!(dynamic)GetMemberOf(GetMemberOf(oshape, layerMember), editableMember) || !(dynamic)GetMemberOf(oshape, editableMember)))
            {
                return;
            }
            if (!SettingsContainer.Instance.ExportLockedText && (!(dynamic)GetMemberOf(GetMemberOf(oshape, layerMember), layerLockMember) || (dynamic)GetMemberOf(oshape, lockedMember)))
            {
                return;
            }

            // Size and position are read before any text change, and stored unchanged in the
            // ExportedShape record.
            double sizeWidth = (dynamic)GetMemberOf(oshape, StringTable.KqT1ttjTA(1266));
            double sizeHeight = (dynamic)GetMemberOf(oshape, StringTable.KqT1ttjTA(1280));
            double positionX = (dynamic)GetMemberOf(oshape, StringTable.KqT1ttjTA(1292));
            double positionY = (dynamic)GetMemberOf(oshape, StringTable.KqT1ttjTA(1314));

            // Runs only after the filters, so with either setting on the layer and shape stay
            // changed on the live document; nothing here restores them.
            if (SettingsContainer.Instance.ExportNotEditable)
            {
                if (!(dynamic)GetMemberOf(GetMemberOf(oshape, layerMember), editableMember))
                {
                    SetMemberOf(GetMemberOf(oshape, layerMember), editableMember, true);
                }
                if (!(dynamic)GetMemberOf(oshape, editableMember))
                {
                    SetMemberOf(oshape, editableMember, true);
                }
            }
            if (SettingsContainer.Instance.ExportLockedText)
            {
                if (!(dynamic)GetMemberOf(GetMemberOf(oshape, layerMember), layerLockMember))
                {
                    SetMemberOf(GetMemberOf(oshape, layerMember), layerLockMember, true);
                }
                if ((dynamic)GetMemberOf(oshape, lockedMember))
                {
                    SetMemberOf(oshape, lockedMember, false);
                }
            }

            InvokeMemberOf(forCountTextReport, StringTable.KqT1ttjTA(1338), true, null, GetMemberOf(GetMemberOf(oshape, textMember), contentMember));

            foreach (ValueTuple<char, string> characterToReplace in RtfSafeText.Characters)
            {
                char character = characterToReplace.Item1;
                string replacement = characterToReplace.Item2;
                // Content is re-read on every pass because earlier replacements change it, and the
                // replace call is made only when the character is present.
                if (((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember)).IndexOf(character) >= 0)
                {
                    // Four positional arguments plus the target give count 5, so the final true is
                    // passed as a named argument called replaceOptionName.
                    InvokeMemberOf(GetMemberOf(oshape, textMember), replaceMember, true, replaceOptionName, character.ToString(), replacement, false, true);
                }
            }

            string marker = StringTable.KqT1ttjTA(1414);
            // Both branches do the same steps and differ only in the replacement string used for
            // marker.
            if ((int)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), StringTable.KqT1ttjTA(1402)) == 0)
            {
                if (((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember)).Contains(marker))
                {
                    // When the text begins with the marker, a member is invoked with (0, 1) and
                    // another on its result before the replace-all runs.
                    if (((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember)).StartsWith(marker))
                    {
                        object leading = InvokeMemberOf(GetMemberOf(oshape, textMember), StringTable.KqT1ttjTA(1436), false, null, 0, 1);
                        InvokeMemberOf(leading, StringTable.KqT1ttjTA(1420), true, null);
                    }
                    InvokeMemberOf(GetMemberOf(oshape, textMember), replaceMember, true, replaceOptionName, marker, StringTable.KqT1ttjTA(1450), false, true);
                }
            }
            else
            {
                if (((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember)).Contains(marker))
                {
                    if (((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember)).StartsWith(marker))
                    {
                        object leading = InvokeMemberOf(GetMemberOf(oshape, textMember), StringTable.KqT1ttjTA(1436), false, null, 0, 1);
                        InvokeMemberOf(leading, StringTable.KqT1ttjTA(1420), true, null);
                    }
                    InvokeMemberOf(GetMemberOf(oshape, textMember), replaceMember, true, replaceOptionName, marker, StringTable.KqT1ttjTA(1466), false, true);
                }
            }

            int shapeId = (dynamic)GetMemberOf(oshape, StringTable.KqT1ttjTA(920));
            InvokeMemberOf(this, StringTable.KqT1ttjTA(1472), true, null, oshape, shapeId);
            // Taken after all replacements, so the saved file is compared against the rewritten
            // text, not the original.
            string expectedText = Comparable((string)(dynamic)GetMemberOf(GetMemberOf(oshape, textMember), contentMember));
            // The file name is the shape id plus a fixed suffix, e.g. id 42 gives "42" followed by
            // that suffix inside DocumentSaveFolder, so exporting the same id again reuses the
            // path.
            string rtfPath = Path.Combine(DocumentSaveFolder, shapeId.ToString() + StringTable.KqT1ttjTA(1504));

            // Waits between failures are 100, 200, … 700 ms, about 2.8 s in total, before the
            // eighth and last attempt.
            const int maxAttempts = 8;
            int attempt = 1;
            while (true)
            {
                InvokeMemberOf(this, StringTable.KqT1ttjTA(1516), true, null, doc, oshape, shapeId);
                InvokeMemberOf(this, StringTable.KqT1ttjTA(1540), true, null, doc, rtfPath);
                // A missing file yields null, which never equals expectedText and skips the
                // letters-and-digits check.
                string savedText = File.Exists(rtfPath) ? Comparable(RtfText(rtfPath)) : null;
                if (savedText == expectedText)
                {
                    break;
                }
                // A looser match is accepted: texts whose letters and digits agree count as
                // success and are logged at info level instead of retried.
                if (savedText != null && LettersAndDigits(savedText) == LettersAndDigits(expectedText))
                {
                    log.Info($"{StringTable.KqT1ttjTA(966)}{shapeId}{StringTable.KqT1ttjTA(1584)}");
                    break;
                }
                // On the final failure the partial file is deleted so no mismatched output
                // remains, then the export aborts with an exception.
                if (attempt == maxAttempts)
                {
                    if (File.Exists(rtfPath))
                    {
                        File.Delete(rtfPath);
                    }
                    throw new InvalidOperationException($"{StringTable.KqT1ttjTA(1734)}{maxAttempts}{StringTable.KqT1ttjTA(1856)}");
                }
                string warningFormat = StringTable.KqT1ttjTA(1878);
                object difference = InvokeMemberOf(this, StringTable.KqT1ttjTA(2082), false, null, doc, rtfPath, expectedText, savedText);
                log.Warn(string.Format(warningFormat, shapeId, attempt, difference));
                Thread.Sleep(100 * attempt);
                attempt++;
            }

            // Reached only after a matching save, so the counter and the exported list grow only
            // for shapes that passed the check.
            SetMemberOf(oshape, StringTable.KqT1ttjTA(2108), false);
            CountingTextframes.NumberRTFilesExported++;
            exportedShapes.Add(new ExportedShape
            {
                RtfPath = rtfPath,
                ShapeId = shapeId,
                Page = page,
                LayerName = (dynamic)GetMemberOf(GetMemberOf(oshape, layerMember), nameMember),
                Width = sizeWidth,
                Height = sizeHeight,
                X = positionX,
                Y = positionY
            });
        }

        /// <summary>
        /// Cache key is "get|" plus the member name, so every get of the same name shares one
        /// compiled site whatever the target type.
        /// </summary>
        private static object GetMemberOf(object target, string name)
        {
            // Passing typeof(TextPreprocessing) as the binder context gives the site the access
            // rights of this class.
            Func<object[], object> operation = DynamicOperations.GetOrAdd("get|" + name, key => CompileDynamic(
                Binder.GetMember(CSharpBinderFlags.None, name, typeof(TextPreprocessing), ArgumentInfos(1, null)), 1, false));
            return operation(new object[] { target });
        }

        private static void SetMemberOf(object target, string name, object value)
        {
            Func<object[], object> operation = DynamicOperations.GetOrAdd("set|" + name, key => CompileDynamic(
                Binder.SetMember(CSharpBinderFlags.None, name, typeof(TextPreprocessing), ArgumentInfos(2, null)), 2, false));
            operation(new object[] { target, value });
        }

        private static object InvokeMemberOf(object target, string name, bool discardResult, string lastArgumentName, params object[] arguments)
        {
            // count includes the target as operand 0, e.g. two arguments give count 3.
            int count = arguments.Length + 1;
            // Every input that changes the compiled binder is part of the key, so calls differing
            // in arity, result use or named argument never share a delegate.
            string operationKey = "call|" + name + "|" + count + "|" + discardResult + "|" + lastArgumentName;
            Func<object[], object> operation = DynamicOperations.GetOrAdd(operationKey, key => CompileDynamic(
                Binder.InvokeMember(discardResult ? CSharpBinderFlags.ResultDiscarded : CSharpBinderFlags.None, name, null, typeof(TextPreprocessing), ArgumentInfos(count, lastArgumentName)), count, discardResult));
            object[] operands = new object[count];
            operands[0] = target;
            Array.Copy(arguments, 0, operands, 1, arguments.Length);
            return operation(operands);
        }

        private static IEnumerable<CSharpArgumentInfo> ArgumentInfos(int count, string lastArgumentName)
        {
            CSharpArgumentInfo[] infos = new CSharpArgumentInfo[count];
            for (int index = 0; index < count; index++)
            {
                // Index 0 is the target and is never named; only the last operand is named, and
                // only when a name is given and at least one argument follows the target.
                bool named = lastArgumentName != null && index > 0 && index == count - 1;
                infos[index] = CSharpArgumentInfo.Create(named ? CSharpArgumentInfoFlags.NamedArgument : CSharpArgumentInfoFlags.None, named ? lastArgumentName : null);
            }
            return infos;
        }

        /// <summary>
        /// Builds a lambda that takes the operand array and passes element i as dynamic argument i,
        /// so the array length must equal count.
        /// </summary>
        private static Func<object[], object> CompileDynamic(CallSiteBinder binder, int count, bool discardResult)
        {
            ParameterExpression operands = Expression.Parameter(typeof(object[]), "operands");
            Expression[] arguments = new Expression[count];
            for (int index = 0; index < count; index++)
            {
                arguments[index] = Expression.ArrayIndex(operands, Expression.Constant(index));
            }
            // A discarded-result binder is compiled as a void dynamic call.
            Expression body = Expression.Dynamic(binder, discardResult ? typeof(void) : typeof(object), arguments);
            if (discardResult)
            {
                // The void call is followed by a null constant so the lambda still fits
                // Func<object[], object> and InvokeMemberOf returns null in that case.
                body = Expression.Block(body, Expression.Constant(null, typeof(object)));
            }
            return Expression.Lambda<Func<object[], object>>(body, operands).Compile();
        }
    }
}
