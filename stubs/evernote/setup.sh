#!/usr/bin/env bash
# A stand-in for Evernote's desktop installer and login, for TalviNor on Linux/Mono.
#   setup.sh [install]                      install ENScript.exe (stubs/ENScript), create a fresh local
#                                           database with notebooks and notes, log the user in
#   setup.sh add-notebook NAME              add a notebook
#   setup.sh add-note NOTEBOOK TITLE TEXT [TAGS]   add a note (created/updated now)
#   setup.sh edit-note TITLE TEXT           change a note's text (updated now)
#   setup.sh logout                         remove LastLogin (TalviNor: "Please login ...")
#   setup.sh uninstall                      remove the App Paths entry of ENScript.exe
# EVERNOTE_DIR (default ~/.local/share/Evernote/Evernote) holds Databases/LOGIN.exb and Program/;
# EVERNOTE_LOGIN (default alice) is the logged-in user. Registry values go to Mono's registry of
# the current user (~/.mono/registry/CurrentUser). Needs: mono (csharp), sqlite3, dotnet.
set -euo pipefail
REPO="$(cd "$(dirname "$0")/../.." && pwd)"
DIR="${EVERNOTE_DIR:-$HOME/.local/share/Evernote/Evernote}"
LOGIN="${EVERNOTE_LOGIN:-alice}"
DB="$DIR/Databases/$LOGIN.exb"
APP_PATHS='Software\Microsoft\Windows\CurrentVersion\App Paths\ENScript.exe'
EVERNOTE_KEY='Software\Evernote\Evernote'

command -v sqlite3 >/dev/null || { apt-get update -qq && apt-get install -y -qq sqlite3 libsqlite3-0; }

q() { printf "'%s'" "${1//\'/\'\'}"; }   # SQL string literal
x() { local t="${1//&/"&amp;"}"; t="${t//</"&lt;"}"; q "${t//>/"&gt;"}"; }   # text as an ENML literal
now="strftime('%Y%m%dT%H%M%SZ','now')"
# Tried up to three times: Mono's csharp now and then crashes on its way out (its timer thread).
reg() {
  for _ in 1 2 3; do csharp -e "var R = Microsoft.Win32.Registry.CurrentUser; $1" && return 0; done
  return 1
}

case "${1:-install}" in
install)
  dotnet build "$REPO/stubs/ENScript/ENScript.csproj" -nologo -v q >/dev/null
  mkdir -p "$DIR/Program" "$DIR/Databases"
  cp "$REPO"/stubs/ENScript/bin/Debug/net48/* "$DIR/Program/"
  rm -f "$DB"
  sqlite3 "$DB" <<SQL
CREATE TABLE items(uid INTEGER PRIMARY KEY, type INTEGER);
CREATE TABLE attrs(uid INTEGER, aid INTEGER, seq INTEGER DEFAULT 0, kind INTEGER DEFAULT 0, data);
CREATE TABLE notes(uid INTEGER PRIMARY KEY, notebook INTEGER, title TEXT, content TEXT, created TEXT, updated TEXT, tags TEXT);
-- attribute names (their uid is the aid of the attribute)
INSERT INTO items VALUES (2, 1), (3, 1);
INSERT INTO attrs(uid, aid, data) VALUES (2, 0, 'NOTEBOOK_STACK'), (3, 0, 'LINKEDNOTEBOOK_BUSINESSID');
-- notebooks: Recipes in stack Home, Work Projects (business), Travel
INSERT INTO items VALUES (101, 5), (102, 5), (103, 5);
INSERT INTO attrs(uid, aid, data) VALUES (101, 0, 'Recipes'), (101, 2, 'Home'),
  (102, 0, 'Work Projects'), (102, 3, '4711'), (103, 0, 'Travel');
INSERT INTO notes(notebook, title, content, created, updated, tags) VALUES
 (101, 'Pancakes', '<?xml version="1.0" encoding="UTF-8"?><!DOCTYPE en-note SYSTEM "http://xml.evernote.com/pub/enml2.dtd"><en-note><div>2 eggs, 250 ml milk, 125 g flour.</div><div><b>Rest</b> 30 minutes.</div></en-note>', '20240105T081500Z', '20240106T090000Z', 'breakfast,sweet'),
 (101, 'Tomato soup', '<?xml version="1.0" encoding="UTF-8"?><!DOCTYPE en-note SYSTEM "http://xml.evernote.com/pub/enml2.dtd"><en-note><div>Roast tomatoes&nbsp;and garlic, blend.</div></en-note>', '20240210T170000Z', '20240210T170000Z', 'soup'),
 (102, 'Kick-off meeting', '<?xml version="1.0" encoding="UTF-8"?><!DOCTYPE en-note SYSTEM "http://xml.evernote.com/pub/enml2.dtd"><en-note><ul><li>Scope</li><li>Budget</li></ul></en-note>', '20240301T100000Z', '20240302T120000Z', 'meeting'),
 (103, 'Packing list', '<?xml version="1.0" encoding="UTF-8"?><!DOCTYPE en-note SYSTEM "http://xml.evernote.com/pub/enml2.dtd"><en-note><div>Passport, charger, boots.</div></en-note>', '20240401T070000Z', '20240401T070000Z', '');
SQL
  reg "var k = R.CreateSubKey(@\"$APP_PATHS\"); k.SetValue(\"Path\", @\"$DIR/Program\"); k.Close();
       k = R.CreateSubKey(@\"$EVERNOTE_KEY\"); k.SetValue(\"EvernotePath\", @\"$DIR\"); k.SetValue(\"LastLogin\", @\"$LOGIN\"); k.Close();"
  echo "Evernote stand-in installed: $DIR (user $LOGIN)";;
add-notebook)
  sqlite3 "$DB" "INSERT INTO items VALUES ((SELECT max(uid) + 1 FROM items), 5);
    INSERT INTO attrs(uid, aid, data) VALUES ((SELECT max(uid) FROM items), 0, $(q "$2"));";;
add-note)
  sqlite3 "$DB" "INSERT INTO notes(notebook, title, content, created, updated, tags)
    SELECT uid, $(q "$3"), '<?xml version=\"1.0\" encoding=\"UTF-8\"?><en-note><div>' || $(x "$4") || '</div></en-note>', $now, $now, $(q "${5:-}")
    FROM attrs WHERE aid = 0 AND data = $(q "$2") AND uid IN (SELECT uid FROM items WHERE type = 5);";;
edit-note)
  sqlite3 "$DB" "UPDATE notes SET content = '<?xml version=\"1.0\" encoding=\"UTF-8\"?><en-note><div>' || $(x "$3") || '</div></en-note>', updated = $now WHERE title = $(q "$2");";;
logout)
  reg "var k = R.OpenSubKey(@\"$EVERNOTE_KEY\", true); if (k != null) k.DeleteValue(\"LastLogin\", false);";;
uninstall)
  reg "R.DeleteSubKeyTree(@\"$APP_PATHS\", false);";;
*) sed -n '2,12p' "$0"; exit 1;;
esac
