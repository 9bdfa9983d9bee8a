-- Schema of the add-in's offline cache (DsOfficeCache.db in the AppData folder), applied by
-- SqlLiteUtil.DSSqlLiteHelper when the database file is missing.
CREATE TABLE IF NOT EXISTS T_Scheme_Info (
    SCHEME_ID TEXT PRIMARY KEY,
    SCHEME_NAME TEXT NOT NULL DEFAULT ''
);
CREATE TABLE IF NOT EXISTS T_Structure_Info (
    STRUCTURE_ID TEXT PRIMARY KEY,
    PARENT_ID TEXT NOT NULL DEFAULT '',
    SCHEME_ID TEXT NOT NULL DEFAULT '',
    STRUCTURE_NAME TEXT NOT NULL DEFAULT '',
    STRUCTURE_CODE TEXT NOT NULL DEFAULT '',
    SORT_ID INTEGER NOT NULL DEFAULT 0,
    is_leaf TEXT NOT NULL DEFAULT '1'
);
CREATE TABLE IF NOT EXISTS T_Resource_Info (
    id TEXT PRIMARY KEY,
    resource_id_int TEXT, resource_id_char TEXT, resource_title TEXT, resource_type TEXT, resource_type_name TEXT,
    resource_format TEXT, resource_page TEXT, resource_size TEXT, resource_size_int TEXT, create_time TEXT,
    down_count TEXT, file_id TEXT, thumb_id TEXT, preview_status TEXT, release_status TEXT, structure_id TEXT,
    parent_structure_name TEXT, scheme_id_int TEXT, person_id TEXT, person_name TEXT, width TEXT, height TEXT,
    bk_type TEXT, bk_type_name TEXT, material_type TEXT, for_urlencoder_url TEXT, for_iso_url TEXT
);
-- Per resource: the tool's generation type, and for a case the id of the tool it opens with.
CREATE TABLE IF NOT EXISTS T_Resource_Gener (
    id TEXT PRIMARY KEY,
    generation_type TEXT NOT NULL DEFAULT '',
    tool_id TEXT NOT NULL DEFAULT ''
);
