-- MariaDB schema for the tables that the FluentNHibernate mappings in src/ name, with the rows the code reads by key.
SET NAMES utf8mb4;

CREATE TABLE folders (
  folder_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  folder_fullpath VARCHAR(1000),
  folder_state VARCHAR(32),
  parent_folder_id INT NULL,
  root_folder_id INT NULL,
  permissions_parent_id INT NULL
);

CREATE TABLE map (
  map_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255),
  image_id INT NULL
);

CREATE TABLE zone (
  zone_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  zone_name VARCHAR(255),
  x DOUBLE NOT NULL DEFAULT 0,
  y DOUBLE NOT NULL DEFAULT 0,
  image_id INT NULL,
  map_id INT NULL
);

CREATE TABLE images (
  img_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  folder_id INT NULL,
  img_loc VARCHAR(1000),
  img_state VARCHAR(32),
  is_a_folder TINYINT(1) NOT NULL DEFAULT 0,
  is_a_duplicate TINYINT(1) NOT NULL DEFAULT 0,
  duplicate_ok TINYINT(1) NOT NULL DEFAULT 0,
  video_status VARCHAR(32),
  video_tries INT NOT NULL DEFAULT 0,
  Version INT NOT NULL DEFAULT 1,
  zone_id INT NULL,
  KEY (folder_id),
  KEY (img_loc(255))
);

CREATE TABLE imagelog (
  img_id INT NOT NULL PRIMARY KEY,
  added_to_dbg DATETIME NULL,
  view_cnt INT NULL,
  last_viewed DATETIME NULL,
  last_data_update DATETIME NULL,
  file_last_modified DATETIME NULL
);

CREATE TABLE imagestdmetadata (
  img_id INT NOT NULL PRIMARY KEY,
  width INT NULL,
  height INT NULL,
  equip_make VARCHAR(255),
  camera_model VARCHAR(255),
  focal_length VARCHAR(64),
  f_number DECIMAL(10,2) NULL,
  iso INT NULL,
  light_source VARCHAR(64),
  exif_version VARCHAR(32),
  description TEXT,
  date_taken DATETIME NULL,
  flash_fired TINYINT(1) NULL,
  dexposure DECIMAL(18,8) NULL,
  strexposure VARCHAR(64),
  daperture DECIMAL(10,2) NULL,
  straperture VARCHAR(64)
);

CREATE TABLE imagesgpsmetadata (
  img_id INT NOT NULL PRIMARY KEY,
  Latitude VARCHAR(64),
  Longitude VARCHAR(64),
  Altitude VARCHAR(64),
  AltitudeRef VARCHAR(64),
  Direction VARCHAR(64),
  DirectionRef VARCHAR(64),
  Track VARCHAR(64),
  ZoomLevel INT NULL,
  MapType VARCHAR(64)
);

CREATE TABLE imagesiptcmetadata (
  img_id INT NOT NULL PRIMARY KEY,
  Headline VARCHAR(255), IPTCSubjectCode VARCHAR(255), DescriptionWriter VARCHAR(255), DateCreated VARCHAR(64),
  IPTCScene VARCHAR(255), ImgLocation VARCHAR(255), ImgCity VARCHAR(255), ImgStateProvince VARCHAR(255),
  ImgCountry VARCHAR(255), ImgISOCountryCode VARCHAR(16), CreatorsJobTitle VARCHAR(255), CreatorsAddress VARCHAR(255),
  CreatorsCity VARCHAR(255), CreatorsStateProvince VARCHAR(255), CreatorsPostalCode VARCHAR(64),
  CreatorsCountry VARCHAR(255), CreatorsPhones VARCHAR(255), CreatorsEmails VARCHAR(255), CreatorsWebsites VARCHAR(255),
  JobIdentifier VARCHAR(255), Instructions TEXT, Provider VARCHAR(255), Source VARCHAR(255), CopyrightNotice TEXT,
  RightsUsageTerms TEXT, Urgency INT NULL, Category VARCHAR(255), CategoriesSupp VARCHAR(255)
);

CREATE TABLE stdattrs (
  img_id INT NOT NULL PRIMARY KEY,
  title VARCHAR(255),
  description TEXT,
  subject VARCHAR(255),
  author VARCHAR(255)
);

CREATE TABLE textattrs (
  img_id INT NOT NULL PRIMARY KEY,
  keywords TEXT,
  notes TEXT
);

CREATE TABLE fulltextsearch (
  img_id INT NOT NULL PRIMARY KEY,
  text TEXT,
  FULLTEXT KEY (text)
) ENGINE=InnoDB;

CREATE TABLE imagethumbs (
  img_id INT NOT NULL PRIMARY KEY,
  small_thumb MEDIUMBLOB,
  large_thumb MEDIUMBLOB,
  small_thumb_size INT NOT NULL DEFAULT 0,
  large_thumb_size INT NOT NULL DEFAULT 0
);

CREATE TABLE custom_metadata_definition (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  label VARCHAR(255),
  description VARCHAR(255),
  display_field_size INT NOT NULL DEFAULT 0,
  display_order INT NOT NULL DEFAULT 0
);

CREATE TABLE imagescustommetadata (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  img_id INT NULL,
  custom_metadata_definition_id INT NULL,
  data_value TEXT,
  KEY (img_id)
);

CREATE TABLE bucket_groups (
  bucket_grp_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255),
  notes TEXT,
  icon_location VARCHAR(1000)
);

CREATE TABLE buckets (
  bucket_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255),
  notes TEXT,
  icon_location VARCHAR(1000),
  bucket_grp_id INT NULL
);

CREATE TABLE bucketimages (
  bucket_id INT NOT NULL,
  img_id INT NOT NULL,
  PRIMARY KEY (bucket_id, img_id)
);

CREATE TABLE users (
  users_key INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  users_id VARCHAR(100),
  users_pw VARCHAR(64),
  users_folder VARCHAR(1000),
  users_name VARCHAR(255),
  users_notes TEXT,
  users_email VARCHAR(255),
  users_active TINYINT(1) NOT NULL DEFAULT 0,
  users_token VARCHAR(255),
  users_temp_password TINYINT(1) NOT NULL DEFAULT 0,
  upload_folder_id INT NULL
);

CREATE TABLE roles (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  role_name VARCHAR(100),
  role_type VARCHAR(8),
  description VARCHAR(255),
  is_default TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE role_users (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  role_id INT NULL,
  user_key INT NULL,
  description VARCHAR(255)
);

CREATE TABLE permission_groups (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  group_name VARCHAR(100),
  group_description VARCHAR(255),
  group_sort VARCHAR(32)
);

CREATE TABLE folder_permissions (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  folder_permission_code VARCHAR(64),
  folder_permission_name VARCHAR(100)
);

CREATE TABLE permissions (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  permission_code VARCHAR(100),
  permission_name VARCHAR(255),
  permission_type VARCHAR(8),
  folder_id INT NULL,
  set_id INT NULL,
  folder_permission_id INT NULL,
  permission_group_id INT NULL,
  KEY (folder_id)
);

CREATE TABLE role_permissions (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  role_id INT NULL,
  permission_id INT NULL,
  description VARCHAR(255),
  KEY (permission_id)
);

CREATE TABLE sessions (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sessionId VARCHAR(255),
  start_time DATETIME NOT NULL,
  user_key INT NULL
);

CREATE TABLE appinfo (
  db_version FLOAT NOT NULL,
  pgm_version VARCHAR(32) NOT NULL,
  version_desc VARCHAR(255),
  PRIMARY KEY (db_version, pgm_version)
);

CREATE TABLE configsettings (
  users_id VARCHAR(100) NOT NULL PRIMARY KEY,
  smtp_relay VARCHAR(255), smtp_port VARCHAR(16), smtp_user VARCHAR(255), smtp_password VARCHAR(255),
  smtp_sender VARCHAR(255), smtp_security TINYINT(1) NOT NULL DEFAULT 0,
  imap_host VARCHAR(255), imap_user VARCHAR(255), imap_password VARCHAR(255), imap_port VARCHAR(16),
  root_directory VARCHAR(1000),
  accept_unknown_sources TINYINT(1) NOT NULL DEFAULT 0,
  full_text_boolean TINYINT(1) NOT NULL DEFAULT 0,
  folder_per_user TINYINT(1) NOT NULL DEFAULT 0,
  sets_name VARCHAR(100),
  title_photos TINYINT(1) NOT NULL DEFAULT 0, title_audio TINYINT(1) NOT NULL DEFAULT 0,
  title_video TINYINT(1) NOT NULL DEFAULT 0, title_pdf TINYINT(1) NOT NULL DEFAULT 0,
  ffmpeg_path VARCHAR(1000),
  client_settings1 VARCHAR(255),
  bigstrval2 TEXT, bigstrval3 TEXT, bigstrval4 TEXT, bigstrval5 TEXT, bigstrval6 TEXT, bigstrval7 TEXT, bigstrval8 TEXT,
  enable_registrations TINYINT(1) NOT NULL DEFAULT 0,
  enable_default_folder TINYINT(1) NOT NULL DEFAULT 0,
  upload_folder_id INT NULL
);

CREATE TABLE license_type_desc (
  license_type_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  license_type_desc VARCHAR(100)
);

CREATE TABLE license (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  license_key VARCHAR(255),
  machine_identifier TEXT,
  created_at TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,
  license_type_id INT NULL
);

CREATE TABLE recent_activity (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  machine_identifier VARCHAR(255),
  when_dt DATETIME NOT NULL,
  license_id INT NULL
);

-- Rows the web app reads: version, default settings, built-in roles, permission codes and groups.
INSERT INTO appinfo (db_version, pgm_version, version_desc) VALUES (1.0, '1.0.0', 'Initial schema');
INSERT INTO configsettings (users_id, smtp_relay, smtp_port, smtp_sender, sets_name, client_settings1)
  VALUES ('DBG_Default_UI_User', '127.0.0.1', '25', 'lorroria@localhost', 'Sets', 'Group=;Moderate=;Score=');
INSERT INTO roles (id, role_name, role_type, description, is_default) VALUES (1, 'superadmin', 'B', 'Built-in administrators', 0),
  (2, 'anonymous', 'B', 'Built-in anonymous users', 0);
INSERT INTO folder_permissions (folder_permission_code, folder_permission_name) VALUES
  ('folder.view', 'View folder'), ('folder.preview', 'Preview images'), ('folder.download', 'Download images'),
  ('folder.add', 'Add images'), ('folder.webUpload', 'Upload images'), ('folder.setPermissions', 'Set permissions'),
  ('set.view', 'View set'), ('set.images.preview', 'Preview set images'), ('set.images.download', 'Download set images');
INSERT INTO permission_groups (id, group_name, group_description, group_sort) VALUES (1, 'General', 'General permissions', '1');
INSERT INTO permissions (permission_code, permission_name, permission_type, permission_group_id) VALUES
  ('import.addRootFolders', 'Add root folders', 'A', 1);
-- Initial administrator: login "admin", password "admin" (MD5 as Util.EncodePasswordMD5 writes it), to be changed at first sign-in.
INSERT INTO users (users_key, users_id, users_pw, users_name, users_email, users_active, users_temp_password)
  VALUES (1, 'admin', '21-23-2F-29-7A-57-A5-A7-43-89-4A-0E-4A-80-1F-C3', 'Administrator', 'admin@localhost', 1, 1);
INSERT INTO role_users (role_id, user_key, description) VALUES (1, 1, 'Initial administrator');
