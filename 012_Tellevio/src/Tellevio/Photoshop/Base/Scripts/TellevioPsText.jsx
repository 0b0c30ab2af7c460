// TellevioPsText.jsx: the layer script that PhotoshopTextScript embeds and runs through DoJavaScript, with
// arguments = [mode, json, document id]. It answers with one JSON text, {"error": ...} when it fails as a whole.
// Modes: read (the text layers with paragraphs and runs), write (texts back into given layers), language (the
// text language of given layers), texts (id and text of every text layer), overflow (given paragraph texts that
// need more than their box), preflight (counts and fonts of the text layers).
// Plain ECMAScript 3, as the host's scripting engine runs it: no JSON object and no array methods are assumed.
(function (mode, json, docId) {
    function enc(v) {
        var parts = [], k;
        if (v === null || v === undefined) return "null";
        // Not-a-number and infinities go as strings, which the program reads as named literals.
        if (typeof v == "number") return isFinite(v) ? String(v) : '"' + v + '"';
        if (typeof v == "boolean") return String(v);
        if (typeof v == "string") return '"' + v.replace(/[\\"\u0000-\u001f]/g, function (c) {
            return "\\u" + ("000" + c.charCodeAt(0).toString(16)).slice(-4);
        }) + '"';
        if (v instanceof Array) {
            for (k = 0; k < v.length; k++) parts.push(enc(v[k]));
            return "[" + parts.join(",") + "]";
        }
        for (k in v) if (v.hasOwnProperty(k) && v[k] !== undefined) parts.push(enc(k) + ":" + enc(v[k]));
        return "{" + parts.join(",") + "}";
    }

    function has(list, value) {
        for (var k = 0; k < list.length; k++) if (list[k] == value) return true;
        return false;
    }

    function find(id) {
        for (var n = 0; n < all.length; n++) if (all[n].layer.id == id) return n;
        return -1;
    }

    function language(item) {
        return item.language === null || item.language === undefined ? null : String(item.language);
    }

    // The text item holds one font, size and language for the layer: each paragraph is one run.
    function read(entry) {
        var layer = entry.layer, item = layer.textItem, box = item.kind == TextType.PARAGRAPHTEXT, texts, runs = [];
        try {
            texts = String(item.contents).split("\r");
            for (var n = 0; n < texts.length; n++)
                runs.push({ runs: [{ text: texts[n], font: item.font, size: Number(item.size), language: language(item) }] });
            return { id: layer.id, name: layer.name, group: entry.group, visible: layer.visible, kind: box ? "box" : "point",
                boxWidth: box ? Number(item.width) : 0, boxHeight: box ? Number(item.height) : 0, paragraphs: runs };
        } catch (x) {
            return { id: layer.id, name: layer.name, error: String(x) };
        }
    }

    // No glyph metrics are read: a character is taken as half the size wide and a line as 1.2 times the
    // size high. Point text has no box and needs nothing.
    function needs(item) {
        if (item.kind != TextType.PARAGRAPHTEXT) return 0;
        var size = Number(item.size), height = Number(item.height), lines = 0, texts = String(item.contents).split("\r");
        var perLine = Math.max(1, Math.floor(Number(item.width) / (size / 2)));
        for (var n = 0; n < texts.length; n++) lines += Math.max(1, Math.ceil(texts[n].length / perLine));
        return height > 0 ? Math.min(9999, Math.round(lines * size * 1.2 / height * 100)) : 9999;
    }

    var doc = null, all = [], smart = 0, input, list = [], errors = [], i, at, l, t;
    try {
        for (i = 0; i < app.documents.length; i++) if (String(app.documents[i].id) == String(docId)) doc = app.documents[i];
        if (!doc) return enc({ error: "Document not found: " + docId });
        input = json ? eval("(" + json + ")") : null;

        // The text layers top to bottom, in layer sets too, with the name of the set that holds them.
        (function walk(layers, group) {
            for (var n = 0; n < layers.length; n++) {
                var layer = layers[n];
                if (layer.typename == "LayerSet") walk(layer.layers, layer.name);
                else if (layer.kind == LayerKind.TEXT) all.push({ layer: layer, group: group });
                else if (layer.kind == LayerKind.SMARTOBJECT) smart++;
            }
        })(doc.layers, null);

        if (mode == "read") {
            for (i = 0; i < all.length; i++) list.push(read(all[i]));
            return enc({ layers: list, smartObjects: smart });
        }
        if (mode == "texts") {
            for (i = 0; i < all.length; i++) list.push({ id: all[i].layer.id, text: String(all[i].layer.textItem.contents) });
            return enc({ layers: list });
        }
        if (mode == "write") {
            for (i = 0; i < input.length; i++) {
                var w = input[i], texts = [], first = null;
                if ((at = find(w.id)) < 0) {
                    list.push({ id: w.id, ok: false, error: "Text layer not found" });
                    continue;
                }
                try {
                    l = all[at].layer;
                    t = l.textItem;
                    if (w.name != null) l.name = w.name;
                    if (w.visible != null) l.visible = w.visible;
                    if (w.kind) t.kind = w.kind == "box" ? TextType.PARAGRAPHTEXT : TextType.POINTTEXT;
                    for (var p = 0; p < w.paragraphs.length; p++) {
                        var runs = w.paragraphs[p].runs, text = "";
                        for (var r = 0; r < runs.length; r++) {
                            text += runs[r].text;
                            first = first || runs[r];
                        }
                        texts.push(text);
                    }
                    t.contents = texts.join("\r");
                    if (first && first.font) t.font = first.font;
                    if (first && first.size && (!w.options || w.options.applySize)) t.size = first.size;
                    if (first && first.language) t.language = first.language;
                    list.push({ id: w.id, ok: true });
                } catch (x) {
                    list.push({ id: w.id, ok: false, error: String(x) });
                }
            }
            return enc({ layers: list });
        }
        if (mode == "language") {
            var done = 0;
            for (i = 0; i < input.layerIds.length; i++) {
                try {
                    all[find(input.layerIds[i])].layer.textItem.language = input.language;
                    done++;
                } catch (x) {
                    errors.push(String(input.layerIds[i]));
                }
            }
            return enc({ done: done, errors: errors });
        }
        if (mode == "overflow") {
            for (i = 0; i < input.length; i++) {
                if ((at = find(input[i])) < 0) {
                    errors.push("Text layer " + input[i] + " not found");
                    continue;
                }
                l = all[at].layer;
                try {
                    var need = needs(l.textItem);
                    if (need > 100)
                        list.push({ id: l.id, name: l.name, index: at, needsPercent: need, textStart: String(l.textItem.contents).substring(0, 40) });
                } catch (x) {
                    errors.push(l.name + ": " + x);
                }
            }
            return enc({ layers: list, errors: errors });
        }
        if (mode == "preflight") {
            var result = { textLayers: all.length, empty: 0, hidden: 0, locked: 0, vertical: 0, paragraph: 0, smartObjects: smart, fonts: [], missingFonts: [], errors: errors }, installed = [];
            for (i = 0; i < app.fonts.length; i++) installed.push(app.fonts[i].postScriptName);
            for (i = 0; i < all.length; i++) {
                l = all[i].layer;
                try {
                    t = l.textItem;
                    if (String(t.contents) == "") result.empty++;
                    if (!l.visible) result.hidden++;
                    if (l.allLocked) result.locked++;
                    if (String(t.direction) == "Direction.VERTICAL") result.vertical++;
                    if (t.kind == TextType.PARAGRAPHTEXT) result.paragraph++;
                    if (t.font && !has(result.fonts, t.font)) {
                        result.fonts.push(t.font);
                        if (!has(installed, t.font)) result.missingFonts.push(t.font);
                    }
                } catch (x) {
                    errors.push(l.name + ": " + x);
                }
            }
            return enc(result);
        }
        return enc({ error: "Unknown mode: " + mode });
    } catch (x) {
        return enc({ error: String(x) });
    }
})(arguments[0], arguments[1], arguments[2]);
